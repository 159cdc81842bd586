// The rules the jobs rest on: the pen's path, picture files and models, money strings and geometry,
// levels, upgrades and away earnings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesTests
{
    [Fact]
    public void FillLinesDrawTheEdgesThenCoverTheTriangleFromAVertex()
    {
        var t = new Triangle(null);
        // A triangle with base 4 on y = 0 and apex at height 1.5, giving area 4 × 1.5 / 2 = 3;
        // every front vertex sits at z = -1.
        Vector3 a = new Vector3(0, 0, -1), b = new Vector3(4, 0, -1), c = new Vector3(2, 1.5f, -1);
        // The last three vertices are the first three moved 2 along z.
        t.setVertecies(a, b, c, a + Vector3.forward * 2, b + Vector3.forward * 2, c + Vector3.forward * 2);
        Assert.Equal(3, t.Area, 4);
        var lines = new List<PenLine>();
        // The fill is drawn from the apex c, which is also the returned point, and the lines are
        // at most 0.25 apart.
        Vector2 v = t.GetFillLines(lines, 0.25f);

        // The first three lines trace the outline in order: a→b, b→c, then c→a.
        Assert.Equal(new Vector2[] { a, b, c }, lines.Take(3).Select(l => l.a));
        Assert.Equal(new Vector2[] { b, c, a }, lines.Take(3).Select(l => l.b));
        Assert.Equal((Vector2)c, v);
        float h = 1.5f, previous = 0;
        // Each fill line after the outline is horizontal. It lies 0.01 to 0.25 further below the
        // apex than the line before it. Its length matches its end points, and `an` is the unit
        // direction from the apex to its start.
        foreach (PenLine line in lines.Skip(3))
        {
            Assert.Equal(0, line.dir.y, 4);
            float distance = h - line.a.y;
            Assert.InRange(distance - previous, 0.01f, 0.2501f);
            Assert.Equal(line.length, (line.b - line.a).magnitude, 4);
            Assert.Equal(0, ((v - line.a).normalized - line.an).magnitude, 4);
            previous = distance;
        }
        // The last fill line lies on the base. Six lines over a height of 1.5, with no step above
        // 0.25, leave every step at exactly 0.25.
        Assert.Equal(h, previous, 4);
        Assert.Equal(6, lines.Count - 3);
    }

    /// <summary>
    /// Each call leaves a new temporary file behind; nothing here deletes it.
    /// </summary>
    static string WriteText(string text)
    {
        string path = Path.GetTempFileName();
        File.WriteAllText(path, text);
        return path;
    }

    [Fact]
    public void ParsePictureFileRenumbersLayersAndFlagsSidesOnALowerLayer()
    {
        // The first two triangles share the points (-5,-5) and (5,-5). The third one, at (20,20),
        // touches neither of them.
        PictureFile file = PictureFile.ParsePictureFile(WriteText(
            "10 12 #336699\n#ff0000 5 0 -5 -5 5 -5 0 5\n#00ff00 9 1 -5 -5 5 -5 0 -10\n#0000ff 7 2 20 20 21 20 20 21\n"));

        Assert.Equal(10, file.Width);
        Assert.Equal(12, file.Height);
        // The green channel is the middle byte of #336699, scaled to 0..1.
        Assert.Equal(0x66 / 255f, file.bgColorG, 4);
        // The z values come out as 0, 2, 1, not as the numbers written in the file.
        Assert.Equal(new[] { 0, 2, 1 }, file.triangles.Select(t => t.z));
        Assert.Equal(1, file.triangles[0].colorR);
        PictureFileTriangle upper = file.triangles[1];
        // Only the triangle at index 1 gets side flags, on the two vertices it shares with another
        // triangle.
        Assert.True(upper.offsetA && upper.offsetB && !upper.offsetC);
        Assert.DoesNotContain(file.triangles.Where(t => t.figureIndex != 1), t => t.offsetA || t.offsetB || t.offsetC);

        CultureInfo culture = CultureInfo.CurrentCulture;
        // German culture uses a comma as its decimal separator. Reading "2.5" as 2.5 shows that
        // parsing does not follow the current culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Assert.Equal(2.5f, PictureFile.ParsePictureFile(WriteText("10 10 #000000\n#ff0000 0 0 2.5 0 5 0 0 5\n")).triangles[0].a.x);
        }
        finally
        {
            // The culture is restored in finally so that later tests in the same process do not
            // run under German settings.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void ShippedPicturesAreBakedFromTheirTextAndLoad()
    {
        Isolated.Run(() =>
        {
            var bundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, "picfiles"));
            foreach (PictureDef def in LevelsAndPictures.Instance.AllPictures)
            {
                // The source text lives four folders above the test output, in one subfolder per
                // picture type.
                string text = Path.Combine(AppContext.BaseDirectory, "../../../../picfiles", def.Type, def.Name + ".txt");
                PictureFile parsed = PictureFile.ParsePictureFile(text), baked = PictureFile.loadFromAssetBundle(bundle, def.Name);
                // The parsed triangles have `bb` reset to default first, so the comparison leaves
                // it out. Every other field must match the baked copy.
                Assert.Equal(parsed.triangles.Select(t => { t.bb = default; return t; }), baked.triangles);
                Assert.Equal(parsed.bgColorB, baked.bgColorB);
            }
        });
    }

    [Fact]
    public void EachModelTypeBuildsThePicture()
    {
        Isolated.Run(() =>
        {
            // Two triangles in separate layers, the second mirrored into the negative quadrant.
            PictureFile file = PictureFile.ParsePictureFile(WriteText("50 50 #000000\n#ff0000 0 0 0 0 10 0 0 10\n#00ff00 1 1 0 0 -10 0 0 -10\n"));
            var def = new PictureDef { Name = "t", TargetWidth = 50 };
            foreach (PictureFile2Triangles.ModelType type in new[] { PictureFile2Triangles.ModelType.EachTriangleAsOneBoldTriangle,
                PictureFile2Triangles.ModelType.EachTriangleAsOneThinTriangle, PictureFile2Triangles.ModelType.EachTriangleAs2ThinTriangles,
                PictureFile2Triangles.ModelType.EachTriangleAs2BoldTriangles })
            {
                PolyPicture pic = new GameObject("pic").AddComponent<PolyPicture>();
                pic.material = new Material(Shader.Find("Standard"));
                new PictureFile2Triangles().LoadPictureFileIntoPolyPicture(def, file, pic, type);
                List<Triangle> tris = pic.PictureTriangles;
                // The two "2" model types build two Triangles per source triangle, and both carry
                // the source's layer index.
                bool two = type == PictureFile2Triangles.ModelType.EachTriangleAs2ThinTriangles || type == PictureFile2Triangles.ModelType.EachTriangleAs2BoldTriangles;
                Assert.Equal(two ? 4 : 2, tris.Count);
                Assert.Equal(two ? new[] { 0, 0, 1, 1 } : new[] { 0, 1 }, tris.Select(t => t.LayerIdx));
                // Every mesh has six vertices, and all vertex colours equal the triangle's colour.
                Assert.True(tris.TrueForAll(t => t.mesh.vertices.Length == 6 && t.mesh.colors.All(c => c.Equals(t.Color))));
                Assert.Equal(tris[0].Center, tris[0].GO.transform.localPosition);
                if (type == PictureFile2Triangles.ModelType.EachTriangleAsOneBoldTriangle)
                    Assert.Equal(-tris[0]._a.z, tris[0]._a2.z, 4);
                if (type == PictureFile2Triangles.ModelType.EachTriangleAsOneThinTriangle)
                    Assert.True(tris[1]._a.z < tris[1]._a2.z && tris[1]._a2.z <= tris[0]._a.z + 0.06f);
                if (two)
                {
                    // The second built triangle's back mirrors the first one's front. Its colour
                    // is cyan, not the file's green.
                    Assert.Equal(-tris[0]._a.z, tris[1]._a2.z, 4);
                    Assert.Equal(new Color(0, 1, 1), tris[1].Color);
                }
            }
        });
    }

    [Fact]
    public void MoneyStringsAndGeometry()
    {
        // 999.9 gives "999", so amounts are cut rather than rounded.
        Assert.Equal("999", Utils.getMoneyStringShort(999.9));
        Assert.Equal("1.5K", Utils.getMoneyStringShort(1500));
        Assert.Equal("2.34M", Utils.getMoneyStringShort(2340000));
        // Trailing zeros are dropped, and T is the largest suffix, so 5e15 reads as 5000T.
        Assert.Equal("1B", Utils.getMoneyStringShort(1e9));
        Assert.Equal("5000T", Utils.getMoneyStringShort(5e15));
        Vector2 a = new Vector2(0, 0), b = new Vector2(2, 0), p = new Vector2(5, 4);
        // The point (5,4) lies beyond end b, so the segment distance is to (2,0): √(3² + 4²) = 5.
        // The infinite line y = 0 is only 4 away.
        Assert.Equal(5, Utils.distanceBetweePointAndSegment(a, b, p), 4);
        Assert.Equal(4, Utils.distanceBetweePointAndInfinityLine(a, b, p), 4);
        // (1,-1) falls between the ends, so the distance is the perpendicular 1.
        Assert.Equal(1, Utils.distanceBetweePointAndSegment(a, b, new Vector2(1, -1)), 4);
        // Rotating (2,1) a quarter turn about (1,1) moves the offset (1,0) to (0,1), which ends at
        // (1,2).
        Vector2 r = Utils.rotateVector2(new Vector2(2, 1), new Vector2(1, 1), Mathf.PI / 2);
        Assert.Equal(1, r.x, 4);
        Assert.Equal(2, r.y, 4);
    }

    [Fact]
    public void LevelUpUnlocksPicturesInTurnUpToTheLast()
    {
        Isolated.Run(() =>
        {
            LevelsAndPictures levels = LevelsAndPictures.Instance;
            List<PictureDef> all = levels.AllPictures;
            // On a new device only the first picture is unlocked, so an empty name and the first
            // picture's own name both lead back to it.
            Assert.Same(all[0], levels.getNextPictureToDraw(""));
            Assert.Same(all[0], levels.getNextPictureToDraw(all[0].Name));
            // Level-up resets progress to 0 and sets the next threshold to 2.
            levels.getCurrentLevel().addValue(1);
            levels.levelUp();
            Assert.Equal(0, levels.getCurrentLevel().CurrentValue);
            Assert.Equal(2, levels.getCurrentLevel().LevelUpValue);
            Assert.Equal(2, levels.getUnlockedPictureCount());
            // The next picture cycles through the unlocked ones.
            Assert.Same(all[1], levels.getNextPictureToDraw(all[0].Name));
            Assert.Same(all[1], levels.getNextPictureToDraw(""));
            Assert.Same(all[0], levels.getNextPictureToDraw(all[1].Name));
            // Ten more level-ups stop at the last level, all.Count - 1, at which point every
            // picture is unlocked.
            for (int i = 0; i < 10; i++) levels.levelUp();
            Assert.Equal(all.Count - 1, levels.CurrentLevel);
            Assert.Equal(all.Count, levels.getUnlockedPictureCount());
        });
    }

    [Fact]
    public void UpgradeIsRefusedWhenMoneyIsShortOrAtTheLastLevel()
    {
        Isolated.Run(() =>
        {
            Scenes.Load("Game");
            // One frame lets the scene's objects start before the panel is used.
            Play.Frames(1);
            UpgradesPanel panel = GameObject.Find("UpgradesPanel").GetComponent<UpgradesPanel>();
            UserProgress.Instance.Money = 99;
            // 99 is too little for the first pen upgrade, so both the level and the money stay as
            // they were.
            panel.OnPenUpgrade();
            Assert.Equal(0, UserProgress.Instance.PenLevel);
            Assert.Equal(99, UserProgress.Instance.Money);

            UserProgress.Instance.Money = 1e30;
            // The level set on Upgrades is read back through UserProgress, so the two are expected
            // to hold the same value.
            Upgrades.Instance.Width.CurrentLevel = Upgrades.Instance.Width.Prices.Count - 1;
            // At the last width level the upgrade is refused even with 1e30 money.
            panel.OnWidthUpgrade();
            Assert.Equal(Upgrades.Instance.Width.Prices.Count - 1, UserProgress.Instance.WidthLevel);
            Assert.Equal(1e30, UserProgress.Instance.Money);
        });
    }

    [Fact]
    public void AwayEarningsAreCappedFlooredAndNeedAMinute()
    {
        Isolated.Run(() =>
        {
            // Short absences pay 5 per second: 1000 s gives 5000.
            Assert.Equal(5 * 1000, AwayPopup.GetAwayEarnings(1000));
            // At 3600 s the pay is half the sum of these five prices: 11510 × 0.5 = 5755.
            Assert.Equal((100 + 200 + 810 + 400 + 10000) * 0.5, AwayPopup.GetAwayEarnings(3600));
            Upgrades.Instance.Sell.CurrentLevel = 40;
            // The sum uses the current next-level prices of Pens, Speed and Sell, so it grows once
            // Sell is set to level 40.
            float sum = Upgrades.Instance.Pens.getNextLevelPrice() + Upgrades.Instance.Speed.getNextLevelPrice() + 810 + 400 + Upgrades.Instance.Sell.getNextLevelPrice();
            // 28000 s still pays 5 per second (140000). At 28800 s the pay becomes a quarter of
            // the sum, compared at zero decimals because it is float arithmetic.
            Assert.Equal(5 * 28000, AwayPopup.GetAwayEarnings(28000));
            Assert.Equal(sum * 0.25f, AwayPopup.GetAwayEarnings(28800), 0);

            Scenes.Load("Game");
            Play.Frames(1);
            // 59 seconds is under a minute, so the popup stays hidden.
            HUD.Instance.awayPopup.ShowAsAwayPopup(59);
            Assert.False(HUD.Instance.awayPopup.gameObject.activeSelf);
            // 300 seconds is reported as two pictures drawn.
            HUD.Instance.awayPopup.ShowAsAwayPopup(300);
            Assert.StartsWith("While you were away you drew 2 pictures", HUD.Instance.awayPopup.earnings.text);
        });
    }
}
