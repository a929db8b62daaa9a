/*
 * Wraps an LDAP directory for two jobs: checking a user's password by binding with that user's own
 * credentials, and listing directory users with contact details using the service credentials
 * given to the constructor. GetUsers calls Search, copies selected attributes from each result
 * into User objects, and caches the finished list on the instance. Search limits results to person
 * user objects, optionally to one group's members or to a caller-supplied filter, sorted by
 * account name. Failures are logged through NLog; Authenticate turns them into false, while the
 * listing methods rethrow them.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using NLog;

namespace Shared.Security
{
    public class LDAP
    {
        /// <summary>
        /// Error code that a bind reports when credentials are rejected; exceptions carrying it are
        /// not logged.
        /// </summary>
        private const int AuthenticationFailureErrorCode = -2147023570;
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Null until a listing has been read in full; afterwards returned as is, so later
        /// directory changes are not seen by this instance.
        /// </summary>
        private List<User> _users;

        public LDAP(string connectionString, string username, string password, string group)
        {
            ConnectionString = connectionString;
            Username = username;
            Password = password;
            Group = group;
        }

        private string ConnectionString { get; }
        private string Group { get; }
        private string Password { get; }
        private string Username { get; }

        public bool Authenticate(string username,
                                 string password)
        {
            // Without both a username and a password the bind would run anonymously or as the
            // process account, and succeed.
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
            {
                return false;
            }

            try
            {
                using (var directoryEntry = new DirectoryEntry(ConnectionString, username, password))
                {
                    // Creating a DirectoryEntry does not contact the server; reading NativeObject
                    // forces the bind, which throws if the credentials are rejected.
                    var nativeObjectTest = directoryEntry.NativeObject;
                    return true;
                }
            }
            catch (DirectoryServicesCOMException exception)
            {
                // A wrong password is an expected outcome, so only other directory errors are
                // logged; both cases return false.
                if (IsExceptionBecauseOfLDAPError(exception))
                {
                    LogException(exception);
                }
                return false;
            }
            catch (Exception exception)
            {
                LogException(exception);
                return false;
            }
        }

        public List<User> GetUsers()
        {
            try
            {
                if (_users == null)
                {
                    // The list is kept only once the search has been read whole, so a failed
                    // call is tried again next time.
                    var users = new List<User>();
                    using (var searchResultCollection = Search())
                    {
                        // Search returns null when no connection string is set; null is passed on
                        // and nothing is cached, so a later call checks again.
                        if (searchResultCollection == null)
                        {
                            return null;
                        }

                        foreach (SearchResult searchEntry in searchResultCollection)
                        {
                            var newUser = new User();

                            // The account name prefers sAMAccountName and falls back to
                            // userPrincipalName; only the first value of each attribute is read.
                            if (searchEntry.Properties.Contains("sAMAccountName"))
                            {
                                newUser.Username = searchEntry.Properties["sAMAccountName"][0].ToString();
                            }
                            else if (searchEntry.Properties.Contains("userPrincipalName"))
                            {
                                newUser.Username = searchEntry.Properties["userPrincipalName"][0].ToString();
                            }
                            else
                            {
                                // Entries with neither name attribute are left out of the list.
                                continue;
                            }

                            if (searchEntry.Properties.Contains("displayName"))
                            {
                                newUser.Name = searchEntry.Properties["displayName"][0].ToString();
                            }

                            if (searchEntry.Properties.Contains("telephoneNumber"))
                            {
                                newUser.Phone = searchEntry.Properties["telephoneNumber"][0].ToString();
                            }

                            if (searchEntry.Properties.Contains("mobile"))
                            {
                                newUser.Mobile = searchEntry.Properties["mobile"][0].ToString();
                            }

                            if (searchEntry.Properties.Contains("mail"))
                            {
                                newUser.Email = searchEntry.Properties["mail"][0].ToString();
                            }
                            users.Add(newUser);
                        }
                    }
                    _users = users;
                }

                return _users;
            }
            catch (Exception exception)
            {
                LogException(exception);
                // Rethrows as a plain Exception carrying only the message, so callers cannot catch
                // by the original exception type.
                throw new Exception(exception.Message);
            }
        }

        protected SearchResultCollection Search()
        {
            try
            {
                if (string.IsNullOrEmpty(ConnectionString))
                {
                    return null;
                }
                using (var directoryEntry = new DirectoryEntry(ConnectionString, Username, Password))
                using (var searcher = new DirectorySearcher(directoryEntry))
                {
                    if (string.IsNullOrEmpty(Group))
                    {
                        searcher.Filter = "(&(objectClass=user)(objectCategory=person))";
                    }
                    else
                    {
                        // A Group starting with '(' is taken as a complete LDAP filter and used as
                        // is; otherwise it is a group common name that is looked up first.
                        if (Group[0] != '(')
                        {
                            searcher.Filter = $"(&(cn={Group})(objectClass=group))";
                            // A missing group throws, which the catch below logs and rethrows.
                            var group = (searcher.FindOne() ?? throw new Exception($"LDAP group '{Group}' was not found."))
                                .GetDirectoryEntry();
                            // Members are then matched on the group's distinguished name, so a
                            // group named Staff becomes a filter for person users whose memberOf
                            // equals Staff's DN.
                            searcher.Filter = "(&(objectClass=user)(objectCategory=person)(memberOf=" +
                                              group.Properties["distinguishedName"].Value + "))";
                        }
                        else
                        {
                            searcher.Filter = Group;
                        }
                    }
                    searcher.Sort.Direction = SortDirection.Ascending;
                    // Results come back ascending by account name, so GetUsers builds its list in
                    // that order.
                    searcher.Sort.PropertyName = "samaccountname";
                    return searcher.FindAll();
                }
            }
            catch (Exception exception)
            {
                LogException(exception);
                throw new Exception(exception.Message);
            }
        }

        protected void LogException(Exception exception)
        {
            Logger.Error(exception, "Error received while communicating with LDAP server.");
        }

        /// <summary>
        /// True for every error code except the rejected-credentials one, meaning the error is
        /// worth logging.
        /// </summary>
        private bool IsExceptionBecauseOfLDAPError(DirectoryServicesCOMException exception)
        {
            // error will be thrown if wrong password
            return !(exception.ErrorCode == AuthenticationFailureErrorCode);
        }

        /// <summary>
        /// Plain data holder; properties absent from the directory entry stay null.
        /// </summary>
        [Serializable]
        public class User
        {
            public string Email { get; set; }
            public string Name { get; set; }
            public string Phone { get; set; }
            public string Mobile { get; set; }
            public string Username { get; set; }
        }
    }
}
