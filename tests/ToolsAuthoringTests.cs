using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The authoring tools, run on inputs made in a temp folder that stands as their Resources root.
public class ToolsAuthoringTests
{
    // A Resources folder in a temp folder, which stands as the Assets folder (Application.dataPath).
    static string TempRoot(string name)
    {
        EngineLoop.Reset();
        string root = Path.Combine(Directory.CreateTempSubdirectory("projecta-" + name + "-").FullName, "Resources");
        Directory.CreateDirectory(root);
        EngineLoop.Init(root, Path.Combine(root, ".save"));
        return root;
    }

    static void Link(string from, string to, string skip)
    {
        Directory.CreateDirectory(to);
        foreach (var e in Directory.EnumerateFileSystemEntries(from).Where(e => Path.GetFileName(e) != skip))
            if (Directory.Exists(e)) Directory.CreateSymbolicLink(Path.Combine(to, Path.GetFileName(e)), e);
            else File.CreateSymbolicLink(Path.Combine(to, Path.GetFileName(e)), e);
    }

    // The game's Resources folder seen through links, with the unit prefabs and their data replaced by the test's;
    // what the tools write goes to the temp folder.
    static void LinkGameResources(string root)
    {
        string real = Path.Combine(GameHost.FindRoot(), "Resources");
        foreach (var dir in Directory.EnumerateDirectories(real).Where(d => !d.EndsWith("1.Prefabs") && !d.EndsWith("7.GameDatas") && !d.EndsWith("StandIn")))
            Directory.CreateSymbolicLink(Path.Combine(root, Path.GetFileName(dir)), dir);
        Link(Path.Combine(real, "1.Prefabs"), Path.Combine(root, "1.Prefabs"), "2.Unit");
        Link(Path.Combine(real, "7.GameDatas"), Path.Combine(root, "7.GameDatas"), "UnitPrefabData.xml");
        Link(Path.Combine(real, "StandIn"), Path.Combine(root, "StandIn"), "Units");
    }

    // The start in a tool's scene (as `--scene NAME` does).
    static void LoadScene(string name) { Application.LoadLevel(name); EngineLoop.RunFrame(); EngineLoop.RunFrame(); }

    static void Write(string root, string path, string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(root, path)));
        File.WriteAllText(Path.Combine(root, path), text);
    }

    static void Tap(string button) { EngineLoop.PendingGuiTap = button; EngineLoop.RunFrame(); Assert.Null(EngineLoop.PendingGuiTap); }

    // Unit prefab authoring in its scenes: "Make Prefabs" makes unit prefabs from the scene's models with the colliders of
    // their saved data; "Make UnitPrefabData" writes the prefabs' data, which the game reads back; the
    // action viewer lists the unit prefabs and plays an action of two of them.
    [Fact]
    public void UnitPrefabAuthoring()
    {
        string root = TempRoot("f1");
        LinkGameResources(root);
        Write(root, "1.Prefabs/2.Unit/3.Player/pfTester.prefab", @"{""name"":""pfTester"",""components"":[{""type"":""ActionProperty""},{""type"":""ModelProperty""}]}");
        Write(root, "7.GameDatas/UnitPrefabData.xml", @"<UnitPrefabList Version=""1""><UnitPrefab Id=""1"" Name=""pfTester""><ActionList>
            <Action Name=""Attack"" Duration=""0.5"" /></ActionList><Collider2DList /></UnitPrefab>
            <UnitPrefab Id=""21"" Name=""pfOrc_1""><ActionList><Action Name=""Hit"" Duration=""0.5"" /></ActionList><Collider2DList>
            <Collider2D Name=""Body"" Collider2DType=""Box"" SizeX=""1"" SizeY=""1.5"" CenterX=""0"" CenterY=""0.75"" /></Collider2DList></UnitPrefab></UnitPrefabList>");

        LoadScene("UnitPrefabMaker");
        Tap("Make Prefabs");
        var orc = Resources.Load<GameObject>("StandIn/Units/pfOrc_1");
        var body = orc.transform.Find("Body");
        Assert.Equal(("Main", body.GetComponent<Renderer>()), (orc.GetComponent<ModelProperty>().modelParts[0].modelPartsName, orc.GetComponent<ModelProperty>().modelParts[0].renderers.Single()));
        var collider = Assert.IsType<BoxCollider2D>(orc.GetComponent<Physics2DProperty>().physics2DParts[0].collider2DExtends.Single().collider2D);
        Assert.Equal((body.gameObject, new Vector2(1, 1.5f), new Vector2(0, 0.75f), false), (collider.gameObject, collider.size, collider.offset, collider.enabled));
        Assert.NotNull(orc.GetComponent<ActionProperty>());
        Assert.Empty(Resources.Load<GameObject>("StandIn/Units/pfOrc_2").GetComponent<Physics2DProperty>().collider2DExes);

        UnityEngine.Object.FindObjectOfType<UnitPrefabDataMaker>().prefabPath = "StandIn/Units";   // in the inspector, on the maker UnitPrefabMaker added
        Tap("Make UnitPrefabData");
        string xml = File.ReadAllText(Path.Combine(root, "7.GameDatas/UnitPrefabData.xml"));
        Assert.StartsWith("<?xml version=\"1.0\" encoding=\"utf-8\"?>", xml);
        Assert.Contains("<UnitPrefabList Version=\"1\">", xml);
        ResourceStore.ClearCache();
        var data = new UnitPrefabDataHandler(EDataType.XML, "7.GameDatas/UnitPrefabData");
        Assert.Equal(new[] { "Attack" }, data.GetUnitPrefabData("pfTester")._actionInfoList.Select(a => a.name));
        var orcData = data.GetUnitPrefabData("pfOrc_1");
        Assert.Equal((21, "Hit"), (orcData.id, orcData._actionInfoList.Single().name));
        var box = Assert.IsType<Collider2DData_Box>(Assert.Single(orcData._collider2DDataList));
        Assert.Equal(("Body", new Vector2(1, 1.5f), new Vector2(0, 0.75f)), (box.name, box.size, box.center));
        Assert.Empty(data.GetUnitPrefabData("pfOrc_2")._collider2DDataList);

        // The viewer's scene holds the game framework beside it; the made orc stands as a creature.
        Write(root, "1.Prefabs/2.Unit/2.Creature/pfOrc_1.prefab", File.ReadAllText(Path.Combine(root, "StandIn/Units/pfOrc_1.prefab")));
        ResourceStore.ClearCache();
        LoadScene("ActionEditorViewer");
        Player Selected() => UnityEngine.Object.FindObjectsOfType<Player>().Single();
        Tap("Attack");
        var player = Selected();
        Assert.Equal("pfTester(Clone)", player.transform.GetChild(0).name);
        Assert.True(player.IsPlayAction());
        for (int i = 0; i < 20; i++) EngineLoop.RunFrame();
        Assert.False(player.IsPlayAction());
        Tap("pfOrc_1");
        Tap("Hit");
        Assert.Equal("pfOrc_1(Clone)", Selected().transform.GetChild(0).name);
        Assert.True(Selected().IsPlayAction());
    }

    // The file and asset utilities on inputs made here, and the scene-side helpers in their scene.
    [Fact]
    public void FileAndAssetUtilities()
    {
        string root = TempRoot("f2");

        // FileReplacerRecent copies the newest of same-name files over the older ones and logs it.
        Write(root, "files/a/x.txt", "old"); Write(root, "files/b/x.txt", "new"); Write(root, "files/c/x.prefab", "skipped");
        File.SetLastWriteTime(Path.Combine(root, "files/a/x.txt"), DateTime.Now.AddDays(-1));
        // A newer file of another locale does not overwrite a localized one.
        Write(root, "files/Localize/kor/y.txt", "kor"); Write(root, "files/Localize/eng/y.txt", "eng");
        File.SetLastWriteTime(Path.Combine(root, "files/Localize/kor/y.txt"), DateTime.Now.AddDays(-1));
        var replacer = new FileReplacerRecent();
        Assert.True(replacer.BuildFileData(Path.Combine(root, "files")));
        replacer.ReplaceFiles();
        replacer.BuildLogFile();
        Assert.Equal("new", File.ReadAllText(Path.Combine(root, "files/a/x.txt")));
        Assert.Equal("skipped", File.ReadAllText(Path.Combine(root, "files/c/x.prefab")));
        Assert.Equal("kor", File.ReadAllText(Path.Combine(root, "files/Localize/kor/y.txt")));
        Assert.Contains("* Dest: " + Path.Combine(root, "files/a/x.txt"), File.ReadAllText(Path.Combine(root, "files/ReplaceFiles.txt")));

        // The helpers' scene: Collider2DGenerator outlines its mesh's 8 corners with 6 points (the middle pair by
        // height is dropped), MeshUVConverter maps its quad's UVs onto cell 3 of a 2x2 sheet (bottom right), and
        // ExportShaderParamController sets _BlendFactor from its x (-0.5 gives 50) on its siblings' renderers.
        Directory.CreateSymbolicLink(Path.Combine(root, "StandIn"), Path.Combine(GameHost.FindRoot(), "Resources", "StandIn"));
        LoadScene("AssetHelpers");
        Assert.Equal(new[] { new Vector2(-2, 0.5f), new Vector2(-1, -1), new Vector2(1, -1.25f), new Vector2(2, 0.5f), new Vector2(1, 2.25f), new Vector2(-1, 2) },
            UnityEngine.Object.FindObjectOfType<Collider2DGenerator>().polygonCollider2D.GetPath(0));
        Assert.Equal(new[] { new Vector2(0.5f, 0), new Vector2(1, 0), new Vector2(0.5f, 0.5f), new Vector2(1, 0.5f) }, GameObject.Find("Sheet").GetComponent<MeshFilter>().mesh.uv);
        Assert.Equal(50f, GameObject.Find("Blend/Body").GetComponent<Renderer>().material.GetFloat("_BlendFactor"));

        // FarseerTriangulator splits a square into two triangles of its corners.
        var square = new[] { new Vector2(0, 0), new Vector2(2, 0), new Vector2(2, 2), new Vector2(0, 2) };
        var tris = ScriptableObject.CreateInstance<FarseerTriangulator>().Triangulate(square);
        Assert.Equal(6, tris.Length);
        float area = 0;
        for (int i = 0; i < 6; i += 3)
        {
            Vector2 a = square[tris[i]], b = square[tris[i + 1]], c = square[tris[i + 2]];
            area += Mathf.Abs((b.x - a.x) * (c.y - a.y) - (c.x - a.x) * (b.y - a.y)) / 2;
        }
        Assert.Equal(4f, area);

        // CurveGenerator samples an easing function into curve keys.
        var curve = CurveGenerator.GenerateCurve((t, min, max, d) => min + max * (t / d) * (t / d), 5);
        Assert.Equal(new[] { 0f, 0.0625f, 0.25f, 0.5625f, 1f }, curve.keys.Select(k => k.value));

        // BezierCurveMaker's default points make a cubic curve through (0.75, 0.5) at its middle.
        var bezier = new GameObject("BezierCurveMaker").AddComponent<BezierCurveMaker>();
        var points = new[] { bezier.startPos }.Concat(bezier.controlPos).Append(bezier.endPos).ToArray();
        Assert.Equal(new Vector3(0.75f, 0.5f, 0), Interpolate.Bezier(Interpolate.Ease(bezier.easeType), points, 0.5f, 1f));

        // SpriteCombiner brings its renderer and mesh filter; SpriteSortOrderMaker holds sprite names per order (from a prefab).
        var combiner = new GameObject("SpriteCombiner").AddComponent<SpriteCombiner>();
        Assert.NotNull(combiner.GetComponent<MeshRenderer>());
        Assert.NotNull(combiner.GetComponent<MeshFilter>());
        Write(root, "Sort.prefab", @"{""name"":""Sort"",""components"":[{""type"":""SpriteSortOrderMaker"",""fields"":{""spriteSortOrderInfos"":[{""spriteSortOrder"":1,""spriteName"":[""Head"",""Body""]}]}}]}");
        var sort = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Sort"))).GetComponent<SpriteSortOrderMaker>();
        Assert.Equal(new[] { "Head", "Body" }, sort.spriteSortOrderInfos.Single().spriteName);
        Assert.Equal((SpriteSortOrder)1, sort.spriteSortOrderInfos[0].spriteSortOrder);
    }
}
