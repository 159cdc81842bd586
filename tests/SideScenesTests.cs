// The side jobs: touch input in Game, the PromoDemo, WheelExample and VoxelModel scenes, and the
// post-processing MaterialFactory.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

public class SideScenesTests
{
    [Fact]
    public void DragTurnsTheSwiperAndPinchZoomsTheCamera()
    {
        Isolated.Run(() =>
        {
            Scenes.Load("Game");
            // Two frames let the scene's input handlers start before the drag.
            Play.Frames(2);
            Transform swiper = GameObject.Find("Swiper").transform;
            Host.Drag(GameObject.Find("DragArea"), new Vector2(50, 0));
            Play.Frames(1);
            Vector3 angles = swiper.rotation.eulerAngles;
            // A 50-pixel sideways drag turns the swiper about y only; its pitch stays at 0.
            Assert.NotEqual(0f, angles.y, 2);
            Assert.Equal(0f, angles.x, 2);

            Camera camera = GameObject.Find("Main Camera").GetComponent<Camera>();
            float fov = camera.fieldOfView;
            // Pinching zooms in by narrowing the field of view.
            Host.Pinch(100);
            Play.Frames(1);
            Assert.True(camera.fieldOfView < fov);
        });
    }

    [Fact]
    public void PromoDemoSavesShowsAndRemovesIconTitle()
    {
        Isolated.Run(() =>
        {
            Scenes.Load("PromoDemo");
            Play.Frames(1);
            // The promo scene draws these GUI buttons in this order.
            Assert.Equal(new[] { "promo init", "show image-video", "show icon-title", "remove icon-title",
                "show window-video", "remove window-video", "open App Url", "icon-title report" }, Host.GuiLabels);
            // Counts the active objects that carry a PromoteHTManager, each one a shown
            // icon-title.
            int Copies() => Host.Objects.Count(o => o.GetComponent<PromoteHTManager>() != null && o.activeInHierarchy);

            // Before any content has arrived, "show" creates nothing.
            Host.ClickGui("show icon-title");
            Play.Frames(1);
            Assert.Equal(0, Copies());
            Host.ClickGui("remove icon-title");
            Play.Frames(1);

            // The load-success message stores the JSON in PlayerPrefs under "adcontentCellBack".
            GameObject.Find("AlvaraPromoManager").SendMessage("AlvaraPromoIconAndTitleLoadSuccess", "{\"title\":\"x\"}");
            Assert.Equal("{\"title\":\"x\"}", PlayerPrefs.GetString("adcontentCellBack"));
            Host.ClickGui("show icon-title");
            Play.Frames(1);
            // Each "show" adds a new copy carrying the stored content, so two clicks give two
            // copies.
            Assert.Equal(1, Copies());
            Assert.Equal("{\"title\":\"x\"}", PromoteHTManager.Instances.Content);
            Host.ClickGui("show icon-title");
            Play.Frames(1);
            Assert.Equal(2, Copies());

            // One "remove" clears every copy at once.
            Host.ClickGui("remove icon-title");
            Play.Frames(1);
            Assert.Equal(0, Copies());

            // With the listener's Obj cleared, "show" no longer creates copies even though content
            // is stored.
            GameObject.Find("AlvaraPromoEventListener").GetComponent<AlvaraPromoEventListener>().Obj = null;
            Host.ClickGui("show icon-title");
            Play.Frames(1);
            Assert.Equal(0, Copies());
        });
    }

    [Fact]
    public void ArrowsSpinTheWheelAndSetTheClampedMotionAmount()
    {
        Isolated.Run(() =>
        {
            Scenes.Load("WheelExample");
            Rigidbody wheel = GameObject.Find("Wheel").GetComponent<Rigidbody>();
            Material motion() => GameObject.Find("MotionVectors").GetComponent<MeshRenderer>().material;
            // Holding Up for 60 frames spins the wheel negatively about x. The motion amount stops
            // at the upper clamp of 0.25.
            Host.HoldKey(KeyCode.UpArrow, 60);
            Play.Frames(60);
            Assert.True(wheel.angularVelocity.x < 0);
            Assert.Equal(0.25f, motion().GetFloat("_MotionAmount"));

            // Holding Down twice as long reverses the spin past zero, and the amount stops at
            // -0.25.
            Host.HoldKey(KeyCode.DownArrow, 120);
            Play.Frames(120);
            Assert.True(wheel.angularVelocity.x > 0);
            Assert.Equal(-0.25f, motion().GetFloat("_MotionAmount"));
        });
    }

    [Fact]
    public void VoxelPiecesAppearOneEveryQuarterSecond()
    {
        Isolated.Run(() =>
        {
            Scenes.Load("VoxelModel");
            Transform model = GameObject.Find("VoxelModel").transform;
            bool Shown(int i) => model.GetChild(i).GetComponent<MeshRenderer>().enabled;
            // After the first frame every piece is still hidden.
            Play.Frames(1);
            Assert.All(Enumerable.Range(0, model.childCount), i => Assert.False(Shown(i)));
            // About 0.53 s have passed, covering the quarter-second marks at 0.25 and 0.5, so only
            // the first two children are shown, in child order.
            Play.Frames(5, 0.1f);
            Assert.Equal(new[] { true, true, false }, new[] { Shown(0), Shown(1), Shown(2) });
            Assert.Equal(2, Enumerable.Range(0, model.childCount).Count(Shown));
        });
    }

    [Fact]
    public void MaterialFactoryCachesOnePerShaderAndDisposeDestroysThem()
    {
        Isolated.Run(() =>
        {
            var factory = new MaterialFactory();
            // Materials are cached by shader name, so a repeated Get returns the same instance.
            Material bloom = factory.Get("Hidden/Post FX/Bloom");
            Material blit = factory.Get("Hidden/Post FX/Blit");
            Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
            Assert.NotSame(bloom, blit);
            // Each material is named "PostFX - " followed by the shader name after its last slash,
            // or by the whole name when there is no slash.
            Assert.Equal("PostFX - Bloom", bloom.name);
            Assert.Equal("PostFX - Standard", factory.Get("Standard").name);

            // An unknown shader throws on every call; the second call shows the failure is not
            // cached.
            Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Missing"));
            Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Missing"));

            factory.Dispose();
            // Unity objects compare as false once destroyed, so Dispose destroyed both cached
            // materials.
            Assert.False(bloom);
            Assert.False(blit);
        });
    }
}
