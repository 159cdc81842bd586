/*
 * Loads a picture definition into pooled triangle mesh objects, runs the per-frame drawing loop,
 * and plays a scatter animation when the picture is sold. LoadPicture resets state through Clear,
 * sets the camera colour grading and reads the picture file from an asset bundle or a text path.
 * It then hands the file to a converter, which fills PictureTriangles and the per-layer lists
 * through GetUnusedTriangleFromPool and AddNewTriangleToPicture. Each LateUpdate adds pens up to
 * the upgrade count, reveals finished triangles, refreshes the visible bounds, advances the sell
 * animation and checks completion. Pens request work through GetNextTriangleToDraw, whose answer
 * depends on the draw order chosen at load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.PostProcessing;
using Random = UnityEngine.Random;

[Serializable]
public class PolyPicture : MonoBehaviour
{
    /// <summary>
    /// GetNextTriangleToDraw has branches for FileOrder, ClosestToPoint, Random and
    /// ClosestToPointRandom; any other value makes it return null.
    /// </summary>
    public enum DrawOrder
    {
        FileOrder,
        LayersRandom,
        LayersRandomClosest,
        ClosestToPoint,
        ClosestToPointRandom,
        Random
    }
    
    [NonSerialized]
    public List<Triangle> TrianglesPool = new List<Triangle>(5000);
    [NonSerialized]
    public List<Triangle> PictureTriangles = new List<Triangle>();
    [NonSerialized]
    public List<IColorModifier> ColorModifiers = new List<IColorModifier>();

    private DrawOrder _drawOrder;
    private PictureFile2Triangles _pictureFileToModelConverter = new PictureFile2Triangles();
    /// <summary>
    /// Triangles grouped by LayerIdx, where the list index is the layer number.
    /// </summary>
    private List<List<Triangle>> _layers = new List<List<Triangle>>();
    private List<GameObject> _allPens = new List<GameObject>();
    /// <summary>
    /// Target point in the picture's local space, picked at each load within 40% of Width and
    /// Height from the origin.
    /// </summary>
    private Vector3 _closestToPointPoint;
    public Material material;
    public Transform penPrefab;
    public PictureFile2Triangles.ModelType LoadedModelType;
    /// <summary>
    /// Any value other than NotSet overrides the default model type in ChooseModelType.
    /// </summary>
    public PictureFile2Triangles.ModelType ForceModelType = PictureFile2Triangles.ModelType.NotSet;
    private int _currentLayer;
    /// <summary>
    /// Last count of in-progress plus done triangles. Bounds are recomputed only when this count
    /// changes.
    /// </summary>
    private int _visibleTriangles;
    public Vector3 VisibleTrianglesCenter;
    public Bounds VisibleTrianglesBounds;
    public float VisibleTrianglesMaxWidth;
    public float Width;
    public float Height;
    public PictureDef PicDef;
    public Color BgColor;
    public bool Completed;
    public bool CompletedAndRotated;
    /// <summary>
    /// Target yaw in degrees for the completion spin. It starts in the range -180..180 and climbs
    /// to a cap of 360.
    /// </summary>
    private float _newRotation;
    public string PicName;
    private bool _sellAnimationRunning;
    public float DrawTime;
    public bool ProgressiveZ;
    [Range(1,2)]
    public float ProgressiveZ_K = 2f;
    /// <summary>
    /// Orders to pick from once the picture has been sold at least once.
    /// </summary>
    private DrawOrder[] _possibleDrawOrders = new[] {DrawOrder.ClosestToPoint, DrawOrder.ClosestToPointRandom, DrawOrder.FileOrder};
    private AddSaturation _addSaturation = new AddSaturation(0.1f);
    /// <summary>
    /// Scratch list reused by the random pickers so they do not allocate a new list on each call.
    /// </summary>
    private List<Triangle> _tmpTriangles = new List<Triangle>();
    /// <summary>
    /// Free triangles that share a FigureIdx with the last random pick. They are handed out before
    /// any new pick is made.
    /// </summary>
    private List<Triangle> _priorityPolygons = new List<Triangle>();
    public Camera _camera;

    void Start()
    {
        // Must be set before LoadPicture, because ChooseColorModifiers and the background colour
        // go through this camera.
        _camera = Camera.main;
        
        var picDef = LevelsAndPictures.Instance.getNextPictureToDraw(string.Empty);
        LoadPicture(picDef);
    }

    /// <summary>
    /// Builds a child GameObject that holds a fresh triangle mesh and the shared material, and
    /// wraps it in a Triangle.
    /// </summary>
    private Triangle createStubTriangle() {
        Mesh mesh = MeshUtils.CreateMeshForTriangle();
  
        GameObject go = new GameObject();
        // Parenting makes the triangle follow the picture's rotation and puts its local position
        // in picture space.
        go.transform.SetParent(transform);
        MeshFilter mf = go.AddComponent<MeshFilter>();
        mf.mesh = mesh;
        MeshRenderer renderer = go.AddComponent<MeshRenderer>();
      
        renderer.material = material;
        
        return new Triangle(go) {meshRenderer = renderer, mesh = mesh};
    }

    public void LoadPicture(PictureDef picDefinition)
    {
        Debug.Log(String.Format("LoadPicture:  {0}", picDefinition.Name));
        // Clearing first stops the pens and hides the previous picture's triangles before new ones
        // are handed out.
        Clear();

        PicDef = picDefinition;
        // A ProgressiveZK of zero or below turns ProgressiveZ off.
        ProgressiveZ = PicDef.ProgressiveZK > 0;
        ProgressiveZ_K = PicDef.ProgressiveZK;
        PicName = PicDef.Name;

        // Must run after PicDef is assigned, because it reads the sold count for PicDef.Name.
        ChooseColorModifiers();
        // Pool size before loading, so the log can report how many new triangle objects this
        // picture needed.
        int trisBefore = TrianglesPool.Count;
        var assetBundle = AssetBundle.LoadFromFile(Path.Combine (Application.streamingAssetsPath, "picfiles"));
        PictureFile fileDescription;
        
        try
        {
            // An entry in the bundle wins; otherwise the path is built from Type and Name. For
            // example, Type "animals" and Name "cat" give picfiles/animals/cat.txt.
            if ( assetBundle.Contains(PicDef.Name))
            {
                fileDescription = PictureFile.loadFromAssetBundle(assetBundle, PicDef.Name);
         
            }
            else
            {
                fileDescription = PictureFile.ParsePictureFile(String.Format("picfiles/{0}/{1}.txt", PicDef.Type,
                    PicDef.Name));
            }
        
    
            // The model type has to be settled before conversion, because the converter receives
            // LoadedModelType.
            ChooseModelType();
            _pictureFileToModelConverter.LoadPictureFileIntoPolyPicture(PicDef, fileDescription, this, LoadedModelType);
        }
        finally
        {
            // Runs even if parsing throws. Passing true also unloads the objects loaded from the
            // bundle.
            assetBundle.Unload(true);
        }
        

        // Runs after conversion; the target point is scaled by Width and Height.
        ChooseDrawOrder();

        Debug.Log(String.Format("{0} tris, {1} added - {2} pens",  PictureTriangles.Count, (TrianglesPool.Count - trisBefore), _allPens.Count));
        for (int i = 0; i < _allPens.Count; i++)
        {
            // Pens kept from the last picture are moved to a random local spot between 0 and half
            // of Width and Height.
            _allPens[i].transform.localPosition = new Vector3(Width * Random.value * 0.5f, Height * Random.value * 0.5f, 0f);
        }
        
        SetPosition();
        // The first listed picture, never sold, gets a fixed slight tilt and the help panel.
        // Otherwise the integer Random.Range gives a yaw of -45..44 and an X turn of 0..359
        // degrees.
        if (picDefinition == LevelsAndPictures.Instance.AllPictures[0] && UserProgress.Instance.getSoldCount(picDefinition.Name) == 0)
        {
            transform.Rotate(Vector3.up, -10);
            transform.Rotate(Vector3.right, 5);
            HUD.Instance.help.gameObject.SetActive(true);
        }
        else
        {
            transform.Rotate(Vector3.up, Random.Range(-45, 45));
            transform.Rotate(Vector3.right, Random.Range(0,360));    
        }
        
        // The started flag makes the analytics event fire once per picture name.
        if ( ! UserProgress.Instance.getIsStarted(picDefinition.Name))
        {
            UserProgress.Instance.setIsStarted(picDefinition.Name, true);
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent(string.Format("started_{0}", picDefinition.Name), 1f);     
        }
        _camera.backgroundColor = BgColor;
        
        Debug.Log(String.Format("PICTURE {0} LOADED", picDefinition.Name));
    }

    /// <summary>
    /// Places the picture at a height of Height/3.8, or Height/4 when the HUD reports IsIPnoneX.
    /// For example, Height 38 gives 10, or 9.5.
    /// </summary>
    public void SetPosition()
    {
        transform.position = new Vector3(transform.position.x, Height / 3.8f, transform.position.z);
        
        if (HUD.Instance.IsIPnoneX)
        {
            transform.position = new Vector3(transform.position.x, Height / 4, transform.position.z);
        }
    }
    
    /// <summary>
    /// Resets per-picture state and keeps the pen objects and the pool. Pens are only told to stop,
    /// and triangles are only deactivated.
    /// </summary>
    private void Clear()
    {
        for (int i = 0; i < _allPens.Count; i++)
        {
            _allPens[i].GetComponent<Pen>().stop();
        }

        PictureTriangles.Clear();
        for (int idx = 0; idx < TrianglesPool.Count; idx++)
        {
            TrianglesPool[idx].GO.SetActive(false);
        }
        
        _priorityPolygons.Clear();
        
        ColorModifiers.Clear();
        _layers.Clear();
        _currentLayer = 0;
        _visibleTriangles = 0;
        Completed = false;
        CompletedAndRotated = false;
        DrawTime = 0f;
        _sellAnimationRunning = false;

        transform.rotation = Quaternion.identity;
    }


    private void ChooseDrawOrder()
    {
        // Each axis is drawn independently, for example Width 10 gives x in -4..4.
        _closestToPointPoint = new Vector3(Random.Range(-Width*0.4f, Width*0.4f), Random.Range(-Height*0.4f, Height*0.4f), 0);
        int soldCount = UserProgress.Instance.getSoldCount(PicDef.Name);
        // On the first play the picture's own FirstTimeDrawOrder is used; after a sale one of the
        // three orders is picked at random.
        if (soldCount == 0)
            _drawOrder = PicDef.FirstTimeDrawOrder;
        else
        {
            _drawOrder = _possibleDrawOrders[Random.Range(0, _possibleDrawOrders.Length)];
        }

    }
    
    /// <summary>
    /// Uses ForceModelType when set, else EachTriangleAsOneBoldTriangle.
    /// </summary>
    private void ChooseModelType()
    {
        if (ForceModelType != PictureFile2Triangles.ModelType.NotSet)
        {
            LoadedModelType = ForceModelType;
            return;
        }
        
        LoadedModelType = PictureFile2Triangles.ModelType.EachTriangleAsOneBoldTriangle;
    }

    /// <summary>
    /// Adjusts the camera's post-processing colour grading: saturation 1.2, and no hue shift until
    /// the picture has been sold.
    /// </summary>
    private void ChooseColorModifiers()
    {
        int soldCount = UserProgress.Instance.getSoldCount(PicDef.Name);
        var perLevelProfile = _camera.GetComponent<PostProcessingBehaviour>().profile;
        var colorGrading = perLevelProfile.colorGrading.settings;
        colorGrading.basic.saturation = 1.2f;
        colorGrading.basic.hueShift = 0f;
        if (soldCount > 0)
        {
            colorGrading.basic.hueShift = Random.Range(30f, 180f);
            // The result is a hue shift of 30..180 degrees with a random sign, so repeat plays are
            // tinted differently.
            colorGrading.basic.hueShift *= Utils.probability(50) ? 1 : -1;    
        }

        // Writes the edited settings back to the profile so they take effect.
        perLevelProfile.colorGrading.settings = colorGrading;
    }

    /// <summary>
    /// Appends a new stub when every pooled triangle is in use, then returns the entry at index
    /// PictureTriangles.Count. The caller must add it with AddNewTriangleToPicture before asking
    /// again, or the same triangle comes back.
    /// </summary>
    public Triangle GetUnusedTriangleFromPool()
    {
        if (PictureTriangles.Count >= TrianglesPool.Count)
        {
            TrianglesPool.Add(createStubTriangle());
        }
        
        return TrianglesPool[PictureTriangles.Count];
    }

    /// <summary>
    /// Resets drawing state and hides the triangle until UpdateTrianglesVisibilityAndBounds sees it
    /// done.
    /// </summary>
    public void AddNewTriangleToPicture(Triangle t)
    {
        t.Progress = 0;
        t.IsDone = false;
        t.IsInProgress = false;
        t.GO.SetActive(false);
        
        PictureTriangles.Add(t);

        // Grows _layers so that index LayerIdx exists. For example, LayerIdx 3 on an empty list
        // adds four lists.
        while (_layers.Count <= t.LayerIdx)
        {
            _layers.Add(new List<Triangle>());
        }
        _layers[t.LayerIdx].Add(t);
    }

    /// <summary>
    /// Returns a triangle that is neither done nor in progress, chosen by _drawOrder, or null when
    /// none is left.
    /// </summary>
    public Triangle GetNextTriangleToDraw(Vector3 penPos)
    {
        if (_drawOrder == DrawOrder.FileOrder)
        {
            for (int i = 0; i < PictureTriangles.Count; i++)
            {
                if (!PictureTriangles[i].IsDone && !PictureTriangles[i].IsInProgress)
                    return PictureTriangles[i];
            }

            return null;
        }

        if (_drawOrder == DrawOrder.ClosestToPoint)
        {
            return GetEmptyTriangleClosestToPoint(_closestToPointPoint);
        }

        if (_drawOrder == DrawOrder.Random)
        {
            return GetRandomEmptyTriangle();
        }

        if (_drawOrder == DrawOrder.ClosestToPointRandom)
        {
            return GetRandomEmptyTriangleClosestToPoint(_closestToPointPoint);
        }

        return null;
    }

    private void LateUpdate()
    {
        // Pens are added before the visibility pass, and the sell animation runs before the
        // completion checks, every frame.
        AddNewPensIfNeeded();
        UpdateTrianglesVisibilityAndBounds();
        UpdateSellAnimationIfNeeded();

        if (Completed)
        {
            RotateCompletePictureForAWhile();
        }
        else
        {
            var progress = getProgress();
            // Complete once mean progress reaches 1. DrawTime grows only while incomplete,
            // including the frame that completes.
            Completed = progress >= 1;
            DrawTime += Time.deltaTime;
            if (Completed)
            {
                ShowSellScreenAndStartRotating();
                Debug.Log("completed");
            }
        }
    }

    private void ShowSellScreenAndStartRotating()
    {
        // Maps the yaw into -180..180 so the spin starts from the current facing. For example, 300
        // becomes -60.
        _newRotation = transform.rotation.eulerAngles[1];
        if (_newRotation > 180)
            _newRotation -= 360;
            
        HUD.Instance.picsIcons.updatePicIcon(this);
        HUD.Instance.sellPicture.Show(this);
    }

    /// <summary>
    /// While the sell animation runs, the spin is simply marked finished.
    /// </summary>
    private void RotateCompletePictureForAWhile()
    {
        if (_sellAnimationRunning)
        {
            CompletedAndRotated = true;
        }
        
        if (Completed && ! CompletedAndRotated)
        {
            var q = Quaternion.AngleAxis(_newRotation, Vector3.up);
            // Each frame the rotation moves 25% of the way toward a target yaw that advances 90
            // degrees per second. Once the target is capped at 360, the spin ends when the actual
            // yaw is within 0.1 degree of 360.
            transform.rotation = Quaternion.Slerp(transform.rotation, q, 0.25f);
            _newRotation += 90 * Time.deltaTime;
            if (_newRotation > 360)
            {
                _newRotation = 360;
                if (Math.Abs(transform.rotation.eulerAngles[1]- 360) < 0.1)
                {
                    CompletedAndRotated = true;
                }
            }
        }
    }


    /// <summary>
    /// Switches on the objects of finished triangles; in-progress ones are not activated here.
    /// </summary>
    private void UpdateTrianglesVisibilityAndBounds()
    {
        int visibleTris = 0;
        int doneTris = 0;
        for (int i = 0; i < PictureTriangles.Count; i++)
        {
            if (PictureTriangles[i].IsDone)
                doneTris++;
            if (PictureTriangles[i].IsInProgress)
                visibleTris++;

            if (!PictureTriangles[i].GO.activeSelf && PictureTriangles[i].IsDone)
            {
                
                PictureTriangles[i].GO.SetActive(true);
            }
        }

        // Bounds are recomputed only when the count of visible triangles changes.
        if (_visibleTriangles != visibleTris + doneTris)
        {
            _visibleTriangles = visibleTris + doneTris;
            updateVisibleTrianglesCenterAndBounds();    
        }
    }

    private void AddNewPensIfNeeded()   
    {
        // The upgrade value is truncated to an int, and missing pens are created.
        int pens = (int)Upgrades.Instance.Pens.getCurrentValue();
        while (_allPens.Count < pens)
        {
            var pen = Instantiate(penPrefab, Vector3.zero, Quaternion.identity);
            // The picture's rotation is reset while the pen is parented, so its kept world
            // transform converts without rotation; the old rotation is restored afterwards.
            var prevRot = transform.rotation ;
            transform.rotation = Quaternion.identity;
            pen.SetParent(transform);
            pen.localPosition = new Vector3(Width * Random.value * 0.5f, Height * Random.value * 0.5f, 0f);
            pen.localRotation = Quaternion.identity;
            transform.rotation = prevRot;
            _allPens.Add(pen.gameObject);
        }
    }

    /// <summary>
    /// Mean Progress over all picture triangles. LateUpdate treats 1 as complete.
    /// </summary>
    public float getProgress()
    {
        float p = 0;
        for (int i = 0; i < PictureTriangles.Count; i++)
        {
            p += PictureTriangles[i].Progress;
        }

        p /= PictureTriangles.Count;
        return p;
    }

    /// <summary>
    /// Marks every triangle done and stops the pens. The next LateUpdate then sees progress 1.
    /// </summary>
    public void debugOnlyFinish()
    {
        for (int i = 0; i < PictureTriangles.Count; i++)
        {
            PictureTriangles[i].Progress = 1;
            PictureTriangles[i].IsDone = true;
            PictureTriangles[i].IsInProgress = true;
        }

        for (int i = 0; i < _allPens.Count; i++)
        {
            _allPens[i].GetComponent<Pen>().stop();
        }
    }
    
    /// <summary>
    /// Sums per-triangle estimates and divides by the pen count. For example, estimates 2, 3 and 5
    /// with 2 pens give 5.
    /// </summary>
    public float EstimateFillTime(float pens, float penWidth, float penSpeed)
    {
        float allPixels = 0;
        for (int i = 0; i < PictureTriangles.Count; i++)
        {
            allPixels += PictureTriangles[i].EstimateFillTime(penWidth, penSpeed);
        }

        allPixels /= pens;
        return allPixels;
    }


    public float getAllPolygonsArea()
    {
        float area = 0;
        for (int i = 0; i < PictureTriangles.Count; i++)
        {
            area += PictureTriangles[i].Area;
        }

        return area;
    }

    public int getAllPolygonsCount()
    {
        return PictureTriangles.Count;
    }

    /// <summary>
    /// Computes the box and mean centre of triangles that are in progress or done, converts the
    /// centre to world space and derives the largest box side.
    /// </summary>
    public void updateVisibleTrianglesCenterAndBounds()
    {
        
        VisibleTrianglesCenter = Vector3.zero;
        VisibleTrianglesBounds = new Bounds(Vector3.zero, Vector3.zero);
        int visible = 0;
        for (int i = 0; i < PictureTriangles.Count; i++)
        {
            var polygon = PictureTriangles[i];
            if (polygon.IsInProgress || polygon.IsDone)
            {
                var bounds = polygon.mesh.bounds;
                
                // A near-zero box counts as empty, so the first visible triangle's mesh bounds
                // replace it outright.
                if (VisibleTrianglesBounds.size.magnitude < 0.01f)
                {
                    VisibleTrianglesBounds = bounds;
                }
                else
                {
                    VisibleTrianglesBounds.Encapsulate(polygon.GO.transform.localPosition+ bounds.min);
                    VisibleTrianglesBounds.Encapsulate(polygon.GO.transform.localPosition+ bounds.max);
                }

                visible++;
                VisibleTrianglesCenter += polygon.Center;
            }
        }
        
        VisibleTrianglesCenter *= (1f / visible);
        VisibleTrianglesCenter.z = 0;
        // With every triangle visible, the box falls back to a cube of side Width centred on the
        // origin.
        if (visible == PictureTriangles.Count)
        {
            VisibleTrianglesCenter = Vector3.zero;
            VisibleTrianglesBounds = new Bounds(Vector3.zero, new Vector3(Width,Width,Width));
        }
         
        VisibleTrianglesCenter = transform.TransformPoint(VisibleTrianglesCenter);
        VisibleTrianglesMaxWidth = Mathf.Max(VisibleTrianglesBounds.size.x, VisibleTrianglesBounds.size.y, VisibleTrianglesBounds.size.z); 
        
        // Screens taller than 1.8:1 widen the result by aspect/(16/9). For example, 2.0 multiplies
        // it by about 1.125.
        var aspect = (float)Screen.height / Screen.width;
        if (aspect > 1.8f)
        {
            var aspect16By9 = 1.7777778f; 
            VisibleTrianglesMaxWidth *= (aspect / aspect16By9);
        }
    }


    /// <summary>
    /// Linear scan by squared distance. Ties keep the earlier triangle, and null means none is
    /// free.
    /// </summary>
    private Triangle GetEmptyTriangleClosestToPoint (Vector3 point)
    {
        float minDist = float.MaxValue;
        Triangle closest = null;

        for (int i = 0; i < PictureTriangles.Count; i++) {

            Triangle t = PictureTriangles[i];
            if (t.IsDone)
                continue;

            if (t.IsInProgress)
                continue;
            
            float d = (point - t.Center).sqrMagnitude;
            if (d < minDist) {
                minDist = d;
                closest = t;
            }
        }

        return closest;
    }

    /// <summary>
    /// Drains the priority queue first. Otherwise it sorts the free triangles by squared distance
    /// to the point and picks one at random among the nearest 50.
    /// </summary>
    private Triangle GetRandomEmptyTriangleClosestToPoint (Vector3 point)
    {
        if (_priorityPolygons.Count != 0)
        {
            var triangle = _priorityPolygons[0];
            _priorityPolygons.Remove(triangle);
            return triangle;
        }
        
        _tmpTriangles.Clear();
        for (int i = 0; i < PictureTriangles.Count; i++) {
            Triangle t = PictureTriangles[i];
            if (t.IsDone || t.IsInProgress)
                continue;

            _tmpTriangles.Add(t);
            t.distanceFromPoint = (point-t.Center).sqrMagnitude;
        }
        
        _tmpTriangles.Sort((a,b)=> a.distanceFromPoint.CompareTo(b.distanceFromPoint));
        if (_tmpTriangles.Count < 1)
            return null;
        
        // For example, 12 free triangles give an index of 0..11, and 300 give 0..49.
        var closest = _tmpTriangles[Random.Range(0, Math.Min(50, _tmpTriangles.Count))];

        for (int i = 0; i < PictureTriangles.Count; i++)
        {
            Triangle t = PictureTriangles[i];
            if (t.IsDone || t.IsInProgress || t == closest)
                continue;

            // Queues the other free triangles of the same figure, so a figure is drawn in
            // sequence.
            if (t.FigureIdx == closest.FigureIdx)
                _priorityPolygons.Add(t); 
        }

        return closest;
    }

    /// <summary>
    /// Uniform pick among free triangles, or null when there are none.
    /// </summary>
    private Triangle GetRandomEmptyTriangle()
    {
        _tmpTriangles.Clear();
        for (int i = 0; i < PictureTriangles.Count; i++) {
            
            if (PictureTriangles[i].IsDone || PictureTriangles[i].IsInProgress)
                continue;

            _tmpTriangles.Add(PictureTriangles[i]);
        }

        if (_tmpTriangles.Count == 0)
            return null;
        return _tmpTriangles[Random.Range(0, _tmpTriangles.Count)];
    }
    
    /// <summary>
    /// Orders the triangles by world x or y, sometimes reversed, and staggers their launch, so the
    /// picture scatters as a sweep.
    /// </summary>
    public void StartSellAnimation()
    {
        _sellAnimationRunning = true;

        if (Random.Range(0, 2) == 0)
        {
            PictureTriangles.Sort((a,b) =>
            {
                var posA = a.GO.transform.position;
                return  posA.x.CompareTo(b.GO.transform.position.x);
            });    
        }
        else
        {
            PictureTriangles.Sort((a,b) =>
            {
                var posA = a.GO.transform.position;
                return posA.y.CompareTo(b.GO.transform.position.y);
            });
        }
        
        if (Random.Range(0, 2) == 0)
            PictureTriangles.Reverse();
        
        // Launches are spread over 2 seconds, or 1.5 seconds below 200 triangles. For example, 100
        // triangles give steps of 0.015 s.
        float stepSec = 2f/PictureTriangles.Count;
        if (PictureTriangles.Count < 200)
            stepSec = stepSec * 0.75f;
        
        for (int i = 0; i < PictureTriangles.Count; i++)
        {
            PictureTriangles[i].PhysicsVelocity = new Vector3(Random.Range(-100, -200), Random.Range(-100,100), Random.Range(-100, 100));
            PictureTriangles[i].PhysicsVelocity.x *= Random.Range(0,2) == 0 ? -1 : 1;
            // Speeds scale with picture width, so wide pictures scatter proportionally.
            PictureTriangles[i].PhysicsVelocity *= Width / 100;

            PictureTriangles[i].PhysicsRotationVelocity =  Random.onUnitSphere * 500;
            
            PictureTriangles[i].PhysicsDelay = (i*stepSec);
            
            PictureTriangles[i].IsVisible = true;
        }
    }

    /// <summary>
    /// Counts down each delay. Launched triangles then gain a downward velocity of 100 units per
    /// second squared and spin, and shrink 10% of the way toward 0.1 scale each frame.
    /// </summary>
    private void UpdateSellAnimationIfNeeded()
    {
        if (_sellAnimationRunning)
        {
            int polygonsMovingStill = 0;
            int polygonsDelayStill = 0;
            for (int i = 0; i < PictureTriangles.Count; i++)
            {
                PictureTriangles[i].PhysicsDelay-= Time.deltaTime;
                
                if (PictureTriangles[i].PhysicsDelay <= 0)
                {
                    PictureTriangles[i].PhysicsVelocity += new Vector3(0f, -100, 0f)*Time.deltaTime;
                    PictureTriangles[i].GO.transform.localPosition += PictureTriangles[i].PhysicsVelocity*Time.deltaTime;
                    PictureTriangles[i].GO.transform.Rotate(PictureTriangles[i].PhysicsRotationVelocity * Time.deltaTime);
                    
                    PictureTriangles[i].GO.transform.localScale = Vector3.Lerp(PictureTriangles[i].GO.transform.localScale, new Vector3(0.1f,0.1f,0.1f),  0.1f);
                    
                    var posOnScreen = _camera.WorldToViewportPoint(PictureTriangles[i].GO.transform.position);
                    // Counts as on screen within a 0.1 viewport margin on every side.
                    PictureTriangles[i].IsVisible = posOnScreen.x > -0.1 && posOnScreen.x < 1.1 && posOnScreen.y > -0.1 && posOnScreen.y < 1.1;
                    
                    if (PictureTriangles[i].IsVisible)
                        polygonsMovingStill ++;
                }
                else
                {
                    polygonsDelayStill++; 
                    polygonsMovingStill ++; 
                }
            }

            // The picture spins at 90 degrees per second while any triangle still waits. The
            // animation ends once none waits and none is on screen.
            if (polygonsDelayStill > 0)
                transform.Rotate(Vector3.up * 90f*Time.deltaTime);
            if (polygonsMovingStill == 0)
            {
                FinishSellAnimation();
            }
        }
    }

    /// <summary>
    /// Tells the sell screen the animation is over and stops further updates.
    /// </summary>
    private void FinishSellAnimation()
    {
        HUD.Instance.sellPicture.AfterSellAnimation();
        _sellAnimationRunning = false;
    }
}
