/*
 * The install: the start redirects the content mod's patch methods, and the load-order guard, the
 * version guard and a failed install leave the game as it is.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using GBCompat;
using HarmonyLib;
using Xunit;

[Collection(nameof(Started))]
public class InstallTests
{
    /// <summary>
    /// Counts the methods carrying at least one patch owned by this plugin's Guid; it is taken
    /// before and after a step to show that the step added or removed none.
    /// </summary>
    static int OwnPatches() => Harmony.GetAllPatchedMethods().Count(method => Harmony.GetPatchInfo(method).Owners.Contains(Plugin.Guid));

    // An assembly holding ProjectGenesis.ProjectGenesis.VERSION and nothing else.
    static Assembly Genesis(string version)
    {
        AssemblyBuilder assembly = AssemblyBuilder.DefineDynamicAssembly(new AssemblyName("Genesis" + version), AssemblyBuilderAccess.Run);
        TypeBuilder type = assembly.DefineDynamicModule("Genesis").DefineType("ProjectGenesis.ProjectGenesis", TypeAttributes.Public);
        type.DefineField("VERSION", typeof(string), FieldAttributes.Public | FieldAttributes.Static);
        type.CreateType().GetField("VERSION").SetValue(null, version);
        return assembly;
    }

    [Fact]
    public void StartRedirectsEveryUpstreamMethod()
    {
        Assert.Equal(16, Fixes.Replaced);
        // The content mod's prefix has an empty body, so a change to showAll here shows that the
        // call ran the redirected body: type 2 sets it, type 3 clears it.
        ProjectGenesis.Patches.UILootFilterPatches.OnTypeClicked_Prefix(2);
        Assert.True(UILootFilter.showAll);
        ProjectGenesis.Patches.UILootFilterPatches.OnTypeClicked_Prefix(3);
        Assert.False(UILootFilter.showAll);
    }

    [Fact]
    public void PluginStartedAfterGenesisChangesNothing()
    {
        int patches = OwnPatches();
        // Starting the plugin again, after GenesisBook has started, must only log the load-order
        // message; the patch count and the 16 redirects stay as they were.
        string log = Started.Logged(() => Program.Start(typeof(Plugin)));
        Assert.Contains("GenesisBook was loaded before NorviMex", log);
        Assert.Equal(patches, OwnPatches());
        Assert.Equal(16, Fixes.Replaced);
    }

    [Fact]
    public void OtherVersionsAreNotPatched()
    {
        int patches = OwnPatches();
        Assert.Contains("GenesisBook 3.2.2 is not 3.2.3, nothing patched", Started.Logged(() => Fixes.Apply(Genesis("3.2.2"))));
        // The test assembly has no ProjectGenesis.ProjectGenesis type, and the message shows that
        // it reads as an empty version, hence the two spaces.
        Assert.Contains("GenesisBook  is not 3.2.3, nothing patched", Started.Logged(() => Fixes.Apply(typeof(InstallTests).Assembly)));
        Assert.Equal(patches, OwnPatches());
    }

    [Fact]
    public void FailedInstallIsUndone()
    {
        try
        {
            Assert.Contains("GenesisBook 3.2.3 could not be patched", Started.Logged(() => Fixes.Apply(Genesis("3.2.3"))));
            Assert.Equal(0, OwnPatches());
        }
        finally
        {
            Fixes.Apply(typeof(ProjectGenesis.ProjectGenesis).Assembly);
        }
        Assert.Equal(16, Fixes.Replaced);
    }

    [Fact]
    public void TranspilersRefuseABodyWithoutTheirPattern()
    {
        IEnumerable<MethodInfo> transpilers = typeof(Upstream).GetNestedTypes()
            .SelectMany(type => type.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly))
            .Where(method => method.ReturnType == typeof(IEnumerable<CodeInstruction>));
        Assert.Equal(11, transpilers.Count());
        foreach (MethodInfo transpiler in transpilers)
        {
            // An empty list lacks every pattern, so each transpiler must throw
            // InvalidOperationException, which reflection wraps in TargetInvocationException,
            // rather than hand the instructions back unchanged.
            TargetInvocationException error = Assert.Throws<TargetInvocationException>(() => transpiler.Invoke(null, new object[] { new List<CodeInstruction>() }));
            Assert.IsType<System.InvalidOperationException>(error.InnerException);
        }
    }
}
