namespace TTB.DB
{
    using System;

    /// <summary>
    /// Names the data store that holds a generated row class's table.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DBAttribute : Attribute
    {
        public DBAttribute(string dataStoreName)
        {
            DataStoreName = dataStoreName;
        }

        public string DataStoreName { get; private set; }
    }

    /// <summary>
    /// The player's own data store, the user database.
    /// </summary>
    public static class EndUser
    {
        public const string DataStoreName = "user.gamedata";
    }
}
