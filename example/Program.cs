/*
 * The start: does BepInEx's part and no more. It starts the plugin as Unity would, then loads the
 * ProjectGenesis assembly by name, which lets the plugin install its fixes, and starts that
 * plugin the same way. No ProjectGenesis type is touched before the plugin has started.
 */
using System;
using System.Reflection;

public static class Program
{
    public static void Main()
    {
        Start(typeof(GBCompat.Plugin));
        Start(Assembly.Load("ProjectGenesis").GetType("ProjectGenesis.ProjectGenesis"));
    }

    // Creates the plugin and calls its Awake, as Unity does.
    public static void Start(Type pluginType)
    {
        object plugin = Activator.CreateInstance(pluginType);
        pluginType.GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plugin, null);
    }
}
