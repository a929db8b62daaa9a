// Stand-in for the maker's Dorlavex.SharedModels package, which no registry serves: how nested
// arrays and objects become DataTable columns.
namespace Dorlavex.SharedModels.CustomActions
{
    public enum ArrayValueHandling
    {
        Index,
        Ignore,
        SemicolonSeparate,
        SerializeToJson
    }

    public enum ObjectValueHandling
    {
        Flatten,
        SerializeToJson
    }
}
