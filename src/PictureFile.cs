/*
 * Builds a triangle picture in one of two ways: by BinaryFormatter from a TextAsset in an
 * AssetBundle, or by parsing a text file. The text file has a header of width, height and HTML
 * background colour, then one line per triangle: colour, layer, figure index and three x/y vertex
 * pairs. A first pass over the same file collects the layer numbers and remaps them to dense
 * ranks, which become z. After parsing, each triangle is compared with every earlier triangle that
 * has an overlapping box and a lower z. Any edge lying along an edge of that lower triangle gets
 * both of its endpoints flagged through offsetA, offsetB or offsetC.
 */
using System;
using System.IO;
using System.Globalization;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public struct PictureFile
{
    public int Width;
    public int Height;
    public float bgColorR;
    public float bgColorG;
    public float bgColorB;
    public float bgColorA;
    public List<PictureFileTriangle> triangles;

    /// <summary>
    /// Returns whatever PictureFile the bundle's bytes deserialize to. Triangle boxes are not part
    /// of that data.
    /// </summary>
    public static PictureFile loadFromAssetBundle(AssetBundle bundle, string name)
    {
        TextAsset file = bundle.LoadAsset<TextAsset>(name);
        BinaryFormatter bf = new BinaryFormatter();
        using (MemoryStream ms = new MemoryStream(file.bytes))
        {
            return (PictureFile)bf.Deserialize(ms);
        }
    }

    public static PictureFile ParsePictureFile(string filePath)
    {
        PictureFile result = new PictureFile();
        result.triangles = new List<PictureFileTriangle>();
        Dictionary<int, int> map = getLayerSubstitutionMap(filePath);

        using (StreamReader reader = new StreamReader(filePath))
        {
            // Splits on single spaces, so the header columns are width, height and colour, in that
            // order.
            string[] head = reader.ReadLine().Split(' ');
            result.Width = int.Parse(head[0]);
            result.Height = int.Parse(head[1]);

            Color color;
            ColorUtility.TryParseHtmlString(head[2], out color);
            result.bgColorA = color.a;
            result.bgColorR = color.r;
            result.bgColorG = color.g;
            result.bgColorB = color.b;

            while (reader.Peek() >= 0)
            {
                PictureFileTriangle triangle = new PictureFileTriangle();

                string[] splitted = reader.ReadLine().Split(' ');
                Color triangleColor;
                ColorUtility.TryParseHtmlString(splitted[0], out triangleColor);

                // Every layer in the file is already a key, because getLayerSubstitutionMap read
                // the same lines. Layers 10, 3 and 7 become z values 2, 0 and 1.
                triangle.z = map[int.Parse(splitted[1])];
                triangle.figureIndex = int.Parse(splitted[2]);
                triangle.colorA = triangleColor.a;
                triangle.colorR = triangleColor.r;
                triangle.colorG = triangleColor.g;
                triangle.colorB = triangleColor.b;

                // Coordinates are parsed with the invariant culture, so a '.' decimal point is
                // read the same under any device locale.
                triangle.a = new Vec2(float.Parse(splitted[3], CultureInfo.InvariantCulture), float.Parse(splitted[4], CultureInfo.InvariantCulture));
                triangle.b = new Vec2(float.Parse(splitted[5], CultureInfo.InvariantCulture), float.Parse(splitted[6], CultureInfo.InvariantCulture));
                triangle.c = new Vec2(float.Parse(splitted[7], CultureInfo.InvariantCulture), float.Parse(splitted[8], CultureInfo.InvariantCulture));
                triangle.calcBB();
                result.triangles.Add(triangle);                
            }
        }

        // Each triangle is tested only against triangles that come before it in file order. The z
        // test means only the one on the higher rank gets flags.
        for (int i = 0; i < result.triangles.Count; i++)
        {
            // PictureFileTriangle is a struct, so cur is a copy. The flags set below are kept only
            // because of the write-back after the inner loop.
            PictureFileTriangle cur = result.triangles[i];
            for (int j = 0; j < i; j++)
            {
                PictureFileTriangle prev = result.triangles[j];

                // The boxes sit at z 0 with depth 1, so Intersects here is effectively a 2D
                // overlap test.
                if ( cur.bb.Intersects(prev.bb) && cur.z > prev.z)
                {
                    if( checkSideWithSide(cur.a, cur.b, prev.a, prev.b) ||
                        checkSideWithSide(cur.a, cur.b, prev.b, prev.c) ||
                        checkSideWithSide(cur.a, cur.b, prev.a, prev.c) )
                    {
                        cur.offsetA = cur.offsetB = true;                       
                    }

                    if( checkSideWithSide(cur.b, cur.c, prev.a, prev.b) ||
                        checkSideWithSide(cur.b, cur.c, prev.b, prev.c) ||
                        checkSideWithSide(cur.b, cur.c, prev.a, prev.c) )
                    {
                        cur.offsetB = cur.offsetC = true;                        
                    }

                    if( checkSideWithSide(cur.a, cur.c, prev.a, prev.b) ||
                        checkSideWithSide(cur.a, cur.c, prev.b, prev.c) ||
                        checkSideWithSide(cur.a, cur.c, prev.a, prev.c) )
                    {
                        cur.offsetA = cur.offsetC = true;                        
                    }
                }
            }

            result.triangles[i] = cur;
        }

        return result;
    }

    /// <summary>
    /// Maps each distinct layer value to its position in ascending order. For example, layers {10,
    /// 3, 7} map to 3→0, 7→1, 10→2. Duplicate layers collapse into one key.
    /// </summary>
    static Dictionary<int,int> getLayerSubstitutionMap(string filePath)
    {
        Dictionary<int, int>  result = new Dictionary<int, int>();

        using (StreamReader reader = new StreamReader(filePath))
        {
            // Skips the header so that only triangle lines, with the layer in column 1, are read.
            reader.ReadLine();

            while (reader.Peek() >= 0)
            {
                string[] splitted = reader.ReadLine().Split(' ');
                int layerIndex = int.Parse(splitted[1]);
                result[layerIndex] = layerIndex;                
            }
        }
        List<int> keys = new List<int>();
        foreach (var item in result.Keys)
        {
            keys.Add(item);
        }

        keys.Sort();
        for (int i = 0; i < keys.Count; i++)
        {
            result[keys[i]] = i;
        }

        return result;
    }
    

    /// <summary>
    /// Tests whether edge curV1–curV2 lies along edge prevV1–prevV2 within 1 unit. One endpoint is
    /// measured against the segment and the other against its infinite line, and both pairings are
    /// tried.
    /// </summary>
    static bool checkSideWithSide(Vec2 curV1, Vec2 curV2, Vec2 prevV1, Vec2 prevV2)
    {
        float minDistance = 1.0f;
        float distance_1 = Utils.distanceBetweePointAndSegment(prevV1.toVector2(), prevV2.toVector2(), curV1.toVector2());
        float distance_2 = Utils.distanceBetweePointAndSegment(prevV1.toVector2(), prevV2.toVector2(), curV2.toVector2());

        float distance_3 = Utils.distanceBetweePointAndInfinityLine(prevV1.toVector2(), prevV2.toVector2(), curV1.toVector2());
        float distance_4 = Utils.distanceBetweePointAndInfinityLine(prevV1.toVector2(), prevV2.toVector2(), curV2.toVector2());
            
        return ((distance_1 < minDistance) && (distance_4 < minDistance)) || ((distance_2 < minDistance) && (distance_3 < minDistance));
    }
}

[System.Serializable]
public struct PictureFileTriangle
{
    public Vec2 a;
    public Vec2 b;
    public Vec2 c;
    public int z;
    public int figureIndex;
    public bool offsetA;
    public bool offsetB;
    public bool offsetC;
    public float colorR;
    public float colorG;
    public float colorB;
    public float colorA;

    /// <summary>
    /// BinaryFormatter does not store this field. A deserialized triangle therefore has a default
    /// box until calcBB runs.
    /// </summary>
    [NonSerialized]
    public Bounds bb;

    /// <summary>
    /// The box is centred on the vertex mean, and each side is the largest pairwise difference on
    /// that axis. For a(0,0), b(3,0), c(0,3) this gives centre (1,1) and size 3 by 3.
    /// </summary>
    public void calcBB()
    {
        Vec2 pos = new Vec2((a.x + b.x + c.x)/3.0f, (a.y + b.y + c.y) / 3.0f);
        float w = Mathf.Max(Mathf.Abs(a.x - b.x), Mathf.Abs(a.x - c.x));
        w = Mathf.Max(w, Mathf.Abs(b.x - c.x));

        float h = Mathf.Max(Mathf.Abs(a.y - b.y), Mathf.Abs(a.y - c.y));
        h = Mathf.Max(h, Mathf.Abs(b.y - c.y));

        bb = new Bounds(new Vector3(pos.x, pos.y, 0), new Vector3(w, h, 1));
    }
}
