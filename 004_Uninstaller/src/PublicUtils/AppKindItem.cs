/*
 * One app category: its config key, display name and app list; copies of this struct share the one
 * list.
 */
using System.Collections.Generic;
using System.Windows.Forms;


namespace PublicUtils
{
    public struct AppKindItem
    {
        public string Key;
        public string Name;
        public List<AppItem> AppList;
        public AppKindItem(string key,string name)
        {
            Key = key;
            Name = name;
            AppList = new List<AppItem>();
        }
    }
}
