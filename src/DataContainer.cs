/// <summary>
/// The game data T: its shipped table, with each object's progress read from the saves of the player group
/// </summary>
public static class DataContainer<T> where T : class, global::Data.IData
{
    static string postfix = string.Empty;
    static T data;

    public static T Data
    {
        get
        {
            if (null == data)
            {
                data = TableRecord.LoadTable<T>(typeof(T).Name);
                data.SetKeys(postfix);
            }
            return data;
        }
    }

    // Keeps each group's saves apart; the data is read again under the group's keys
    public static void SetPostfix(string group)
    {
        postfix = "." + group;
        data = null;
    }
}
