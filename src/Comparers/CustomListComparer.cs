/*
* A Comparer Class for row sorting based on a user provided list
* User provides a list of Strings in the correct Order,
* CustomListComparer compares two string against each other.
* returns a CompareTo value depending on sorting spec.
*
*/

using System.Collections.Generic;

namespace Shared.Comparers
{
    public class CustomListComparer<T>
        : IComparer<T>
    {
        private List<string> lookupList;
        
        /** 
        Class Constructor
        */
        public CustomListComparer(List<string> _lookupList)
        {
            lookupList = _lookupList;
        }

        public int Compare(T x, T y)
        {
            int orderIndication = 0;

            string a = x as string;
            string b = y as string;
        
            if (a == null || b == null || lookupList.Count == 0)
            {
                return 0;
            }

            // get the index position of both strings in the list and compare them.
            int lookupIndex1 = lookupList.IndexOf(a);
            int lookupIndex2 = lookupList.IndexOf(b);

            if (lookupIndex1 > lookupIndex2)
            {
                orderIndication = 1;
            }
            else if (lookupIndex1 < lookupIndex2)
            {
                orderIndication = -1;
            }

            return orderIndication;
        }
    }
}
