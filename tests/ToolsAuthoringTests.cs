using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// F1-F2: the authoring tools, run on inputs made in a temp folder that stands as their Resources root.
public class ToolsAuthoringTests
{
    static string TempRoot(string name)
    {
        EngineLoop.Reset();
        string root = Directory.CreateTempSubdirectory("projecta-" + name + "-").FullName;
        EngineLoop.Init(root, Path.Combine(root, ".save"));
        return root;
    }

    // The game's Resources folder seen through links, with the unit prefabs and their data replaced by the test's.
    static void LinkGameResources(string root)
    {
        string real = Path.Combine(GameHost.FindRoot(), "Resources");
        void Link(string from, string to, string skip)
        {
            Directory.CreateDirectory(to);
            foreach (var e in Directory.EnumerateFileSystemEntries(from).Where(e => Path.GetFileName(e) != skip))
                if (Directory.Exists(e)) Directory.CreateSymbolicLink(Path.Combine(to, Path.GetFileName(e)), e);
                else File.CreateSymbolicLink(Path.Combine(to, Path.GetFileName(e)), e);
        }
        foreach (var dir in Directory.EnumerateDirectories(real).Where(d => !d.EndsWith("1.Prefabs") && !d.EndsWith("7.GameDatas")))
            Directory.CreateSymbolicLink(Path.Combine(root, Path.GetFileName(dir)), dir);
        Link(Path.Combine(real, "1.Prefabs"), Path.Combine(root, "1.Prefabs"), "2.Unit");
        Link(Path.Combine(real, "7.GameDatas"), Path.Combine(root, "7.GameDatas"), "UnitPrefabData.xml");
    }

    static void Write(string root, string path, string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(root, path)));
        File.WriteAllText(Path.Combine(root, path), text);
    }

    static void Tap(string button) { EngineLoop.PendingGuiTap = button; EngineLoop.RunFrame(); Assert.Null(EngineLoop.PendingGuiTap); }

    // F1: the data maker records each unit prefab's actions and colliders; the prefab maker's helpers
    // set the model and physics properties; the action viewer lists the unit prefabs and plays an action.
    [Fact]
    public void F1_UnitPrefabAuthoring()
    {
        string root = TempRoot("f1");
        LinkGameResources(root);
        Write(root, "1.Prefabs/2.Unit/3.Player/pfTester.prefab", @"{""name"":""pfTester"",""components"":[{""type"":""ActionProperty""},{""type"":""ModelProperty""}],
            ""children"":[{""name"":""Body"",""components"":[{""type"":""MeshRenderer""},{""type"":""BoxCollider2D"",""fields"":{""size"":{""x"":2,""y"":3},""offset"":{""x"":0,""y"":1.5}}}]}]}");
        Write(root, "7.GameDatas/UnitPrefabData.xml", @"<UnitPrefabList Version=""1""><UnitPrefab Id=""1"" Name=""pfTester""><ActionList>
            <Action Name=""Attack"" Duration=""0.5"" /></ActionList><Collider2DList /></UnitPrefab></UnitPrefabList>");

        var maker = new GameObject("UnitPrefabMaker").AddComponent<UnitPrefabMaker>();
        var dataMaker = maker.GetComponent<UnitPrefabDataMaker>();
        dataMaker.prefabPath = "1.Prefabs/2.Unit/3.Player";
        Tap("Make UnitPrefabData");
        var data = dataMaker.GetUnitPrefabData(new GameObject("pfTester"));
        Assert.Equal(new[] { "Attack" }, data._actionInfoList.Select(a => a.name));
        var box = Assert.IsType<Collider2DData_Box>(Assert.Single(data._collider2DDataList));
        Assert.Equal(("Body", new Vector2(2, 3), new Vector2(0, 1.5f)), (box.name, box.size, box.center));

        var unit = new GameObject("Unit");
        var bone = new GameObject("Body");
        bone.transform.SetParent(unit.transform);
        var renderer = bone.AddComponent<MeshRenderer>();
        maker.CreateUnitPrefabCollider(unit, data);
        maker.SetModelProperty(unit);
        maker.SetPhysics2DProperty(unit);
        var model = unit.GetComponent<ModelProperty>();
        Assert.Equal(("Main", renderer), (model.modelParts[0].modelPartsName, model.modelParts[0].renderers.Single()));
        var physics = unit.GetComponent<Physics2DProperty>();
        var collider = Assert.IsType<BoxCollider2D>(physics.physics2DParts[0].collider2DExtends.Single().collider2D);
        Assert.Equal((new Vector2(2, 3), false), (collider.size, collider.enabled));

        // The viewer runs beside the game framework, as in the scene it was placed in.
        UnityEngine.Object.Instantiate(Resources.Load("StandIn/GameFramework"));
        var viewer = new GameObject("ActionEditorViewer").AddComponent<ActionEditorViewer>();
        Tap("Attack");
        var player = UnityEngine.Object.FindObjectsOfType<Player>().Single();
        Assert.True(player.IsPlayAction());
        for (int i = 0; i < 20; i++) EngineLoop.RunFrame();
        Assert.False(player.IsPlayAction());
        Tap("pfTester");
    }

    // F2: the file and asset utilities on inputs made here.
    [Fact]
    public void F2_FileAndAssetUtilities()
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

        // Collider2DGenerator outlines the mesh's 8 corners with 6 points (the middle pair by height is dropped).
        var gen = new GameObject("Collider2DGenerator").AddComponent<Collider2DGenerator>();
        var corners = new[] { new Vector3(-3, 0), new Vector3(3, 0), new Vector3(-1, -2), new Vector3(1, -2.5f), new Vector3(-1, 2.5f), new Vector3(1, 2), new Vector3(-2, 1), new Vector3(2, -1) };
        gen.meshFilter = gen.gameObject.AddComponent<MeshFilter>();
        gen.meshFilter.sharedMesh = new Mesh { vertices = corners.Concat(corners).ToArray() };
        gen.ColliderTrans = gen.transform;
        gen.polygonCollider2D = gen.gameObject.AddComponent<PolygonCollider2D>();
        EngineLoop.RunFrame();
        Assert.Equal(new[] { new Vector2(-3, 0), new Vector2(-1, -2), new Vector2(1, -2.5f), new Vector2(3, 0), new Vector2(1, 2), new Vector2(-1, 2.5f) }, gen.polygonCollider2D.GetPath(0));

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

        // MeshUVConverter maps the mesh's UVs onto cell 3 of a 2x2 sheet (bottom right).
        var sheet = new GameObject("Sheet");
        sheet.SetActive(false);
        sheet.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new Vector3[4], uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) } };
        var uv = sheet.AddComponent<MeshUVConverter>();
        uv.Tiling = new Vector2(2, 2); uv.index = 3;
        sheet.SetActive(true);
        Assert.Equal(new[] { new Vector2(0.5f, 0), new Vector2(1, 0), new Vector2(0.5f, 0.5f), new Vector2(1, 0.5f) }, sheet.GetComponent<MeshFilter>().mesh.uv);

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
