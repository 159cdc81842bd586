/*
 * The scenes, built in code in place of Unity's scene files: only the objects, children and
 * references that the scripts look up or are given, with the buttons wired to their handlers.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using TinyLocalization;

public static class Scenes
{
	/// <summary>
	/// Hands the matching builder to Host.LoadScene. Any other name, including one that differs
	/// only in case, throws ArgumentException.
	/// </summary>
	public static void Load(string name)
	{
		switch (name)
		{
			case "Game": Host.LoadScene(Game); break;
			case "PromoDemo": Host.LoadScene(PromoDemo); break;
			case "WheelExample": Host.LoadScene(WheelExample); break;
			case "VoxelModel": Host.LoadScene(VoxelModel); break;
			default: throw new ArgumentException("No scene named " + name);
		}
	}

	/// <summary>
	/// SetParent with worldPositionStays false keeps the new object's local transform unchanged. A
	/// null parent leaves the object at the root.
	/// </summary>
	static GameObject Make(string name, Component parent, params Type[] components)
	{
		GameObject go = new GameObject(name, components);
		if (parent != null)
			go.transform.SetParent(parent.transform, false);
		return go;
	}

	/// <summary>
	/// Appends T to the extra component types, creates the object and returns its T component.
	/// </summary>
	static T Add<T>(string name, Component parent, params Type[] more) where T : Component
	{
		return Make(name, parent, more.Append(typeof(T)).ToArray()).GetComponent<T>();
	}

	static Text Label(string name, Component parent, string text)
	{
		Text label = Add<Text>(name, parent);
		label.text = text;
		return label;
	}

	static Button MakeButton(string name, Component parent, UnityAction onClick)
	{
		// Every button also gets an Image. Its handler is attached in code through onClick.
		Button button = Add<Button>(name, parent, typeof(Image));
		button.onClick.AddListener(onClick);
		return button;
	}

	static Image Icon(string name, Component parent)
	{
		Image image = Add<Image>(name, parent);
		// Each icon gets a fresh sprite named after its object, so the player's screen listing
		// shows which icon an Image holds.
		image.sprite = new Sprite { name = name };
		return image;
	}

	/// <summary>
	/// The holder is inactive, so everything parented under it stays inactive in the hierarchy.
	/// These objects serve as templates, and the player's Find, which only matches active objects,
	/// cannot reach them.
	/// </summary>
	static Transform Prefabs()
	{
		GameObject holder = new GameObject("Prefabs");
		holder.SetActive(false);
		return holder.transform;
	}

	static void Game()
	{
		Transform prefabs = Prefabs();

		// The MainCamera tag is what Camera.main looks up. The empty profile gives scripts a
		// colorGrading model to change.
		Camera camera = Add<Camera>("Main Camera", null, typeof(PostProcessingBehaviour), typeof(PinchZoom));
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 0, -12);
		camera.GetComponent<PostProcessingBehaviour>().profile = new PostProcessingProfile();

		// The picture lives under Swiper, which is later handed to the drag area's Rotator as its
		// world.
		GameObject swiper = Make("Swiper", null);
		PolyPicture picture = Add<PolyPicture>("PolyPicture", swiper.transform);
		picture.material = new Material(Shader.Find("Standard"));
		// The pen template sits under the inactive holder, so penPrefab itself never becomes
		// active.
		Pen pen = Add<Pen>("Pen", prefabs);
		pen.cube1 = Make("Cube1", pen, typeof(MeshRenderer)).transform;
		pen.cube2 = Make("Cube2", pen, typeof(MeshRenderer)).transform;
		picture.penPrefab = pen.transform;

		Purchaser purchaser = Add<Purchaser>("Purchaser", null);
		Add<AlvaraPromoManager>("AlvaraPromoManager", null);

		// HUD.Start uses noAdsButton and awayPopup, and its Update uses money and bonus, so every
		// field must be assigned here before the first frame.
		HUD hud = Add<HUD>("HUD", null);
		hud.purchaser = purchaser;

		hud.topPanel = Make("TopPanel", hud).transform;
		hud.money = Label("Money", hud.topPanel, "$0");
		PicsIcons icons = Add<PicsIcons>("PicsIcons", hud.topPanel);
		Make("Content", Make("Viewport", icons).transform, typeof(RectTransform));
		// The arrow icon sits inside the button, and the button is wired to the icon strip's
		// onTopPanelArrowClick. The three icon templates stay under the inactive holder.
		Icon("Arrow", MakeButton("Button", icons, icons.onTopPanelArrowClick));
		icons.lockedPic = Icon("LockedPic", prefabs);
		icons.notSeenPic = Icon("NotSeenPic", prefabs);
		icons.seenPic = Icon("SeenPic", prefabs);
		hud.picsIcons = icons;

		UpgradesPanel upgrades = Add<UpgradesPanel>("UpgradesPanel", hud, typeof(Image));
		// Each upgrade row gets Value and Price labels, and each booster row gets an icon and a
		// counter, all under Viewport/Content.
		Transform content = Make("Content", Make("Viewport", upgrades).transform).transform;
		UpgradeRow("Pens", content, upgrades.OnPenUpgrade);
		UpgradeRow("Speed", content, upgrades.OnSpeedUpgrade);
		UpgradeRow("Reward", content, upgrades.OnRewardUpgrade);
		UpgradeRow("Width", content, upgrades.OnWidthUpgrade);
		UpgradeRow("Sell", content, upgrades.OnSellUpgrade);
		BoosterRow("SpeedBoost", content, upgrades.OnSpeedBoost);
		BoosterRow("MoneyBoost", content, upgrades.OnMoneyBoost);

		Bonus bonus = Add<Bonus>("Bonus", hud, typeof(Image));
		bonus.progress = Add<Image>("Progress", bonus);
		// The Button goes on the existing Bonus object, because Add would create a new one. Bonus
		// starts hidden; HUD.Update calls Show whenever shouldShow is true.
		bonus.gameObject.AddComponent<Button>().onClick.AddListener(bonus.OnClick);
		bonus.gameObject.SetActive(false);
		hud.bonus = bonus;

		BonusPopup bonusPopup = Add<BonusPopup>("BonusPopup", hud);
		MakeButton("TapOutside", bonusPopup, bonusPopup.OnTapOutsidePopup);
		bonusPopup.message = Label("BonusMessage", bonusPopup, "");
		bonusPopup.earnings = Label("BonusEarnings", bonusPopup, "");
		bonusPopup.collect = MakeButton("BonusCollect", bonusPopup, bonusPopup.OnCollectClick);
		bonusPopup.collectForAd = MakeButton("BonusCollectForAd", bonusPopup, bonusPopup.OnCollectForAdClick);
		// All four popups start inactive. HUD.DoNotDraw reports a covering popup while any one of
		// them is active.
		bonusPopup.gameObject.SetActive(false);
		hud.bonusPopup = bonusPopup;

		AwayPopup away = Add<AwayPopup>("AwayPopup", hud);
		away.popupContent = Add<Animator>("AwayContent", away);
		// The placeholders in braces stay in the text for whatever fills them later.
		away.earnings = Label("AwayEarnings", away.popupContent, "While you were away you drew {count} pictures\nand earned ${earnings}");
		away.earnings.gameObject.AddComponent<Localize>();
		away.doubleItButton = MakeButton("DoubleIt", away.popupContent, away.OnDoubleItClick);
		MakeButton("AwayCollect", away.popupContent, away.OnCollectClick);
		away.CrossPromoPlaceholder = Add<Image>("CrossPromoPlaceholder", away.popupContent);
		away.gameObject.SetActive(false);
		hud.awayPopup = away;

		SellPicture sell = Add<SellPicture>("SellPicture", hud);
		sell.price = Label("SellPrice", sell, "");
		MakeButton("SellButton", sell, sell.OnSellClick);
		sell.gameObject.SetActive(false);
		hud.sellPicture = sell;

		LevelUpPopup levelUp = Add<LevelUpPopup>("LevelUpPopup", hud);
		// LevelUpPopup.Show plays LevelUpShow on popupContent, so the Animator must be on the
		// LevelUpContent child.
		levelUp.popupContent = Add<Animator>("LevelUpContent", levelUp);
		Label("LevelUpMessage", levelUp.popupContent, "Level up!\nA new picture is unlocked");
		MakeButton("LevelUpButton", levelUp.popupContent, levelUp.OnLevelUpClick);
		levelUp.gameObject.SetActive(false);
		hud.levelUp = levelUp;

		hud.help = Add<Image>("Help", hud).transform;
		hud.help.gameObject.SetActive(false);
		// HelpButton and RestoreIAPSButton get an Image and an EventTrigger but no Button. They
		// have no onClick, and the screen listing shows them as images.
		Add<HelpButton>("HelpButton", hud, typeof(Image), typeof(EventTrigger));
		// HUD.UpdateUIForNoAds hides this button once no-ads is owned.
		hud.noAdsButton = MakeButton("NoAdsButton", hud, purchaser.BuyNoAds);
		Add<RestoreIAPSButton>("RestoreIAPSButton", hud, typeof(Image), typeof(EventTrigger));

		Particles particles = Add<Particles>("Particles", hud, typeof(ParticleSystem));
		// Particles.AddParticles emits through this field, so it must reference the ParticleSystem
		// added alongside it.
		particles.particles = particles.GetComponent<ParticleSystem>();
		hud.particles = particles;

		// The drag area covers the HUD, and its world is the Swiper root that holds the picture.
		Rotator rotator = Add<Rotator>("DragArea", hud, typeof(Image));
		rotator.world = swiper.transform;
		rotator.zoomSpeed = 10;
	}

	/// <summary>
	/// Creates name/Value and name/Button/Price. The player's Find matches path ends such as
	/// Pens/Button, so rows that share child names can each still be reached.
	/// </summary>
	static void UpgradeRow(string name, Transform content, UnityAction onClick)
	{
		GameObject row = Make(name, content);
		Label("Value", row.transform, "");
		Label("Price", MakeButton("Button", row.transform, onClick), "");
	}

	/// <summary>
	/// A booster row is one button holding an Icon image and a Counter label, reached as, for
	/// example, SpeedBoost/Button.
	/// </summary>
	static void BoosterRow(string name, Transform content, UnityAction onClick)
	{
		Button button = MakeButton("Button", Make(name, content).transform, onClick);
		Icon("Icon", button);
		Label("Counter", button, "");
	}

	static void PromoDemo()
	{
		Transform prefabs = Prefabs();
		Add<AlvaraPromoUnity3dPluginsDemo>("PromoDemo", null);
		Add<AlvaraPromoManager>("AlvaraPromoManager", null);
		AlvaraPromoEventListener listener = Add<AlvaraPromoEventListener>("AlvaraPromoEventListener", null);
		// The listener's Obj is a PromoteHTManager kept under the inactive holder.
		listener.Obj = Add<PromoteHTManager>("IconTitle", prefabs).gameObject;
	}

	static void WheelExample()
	{
		MeshRenderer motionVectors = Add<MeshRenderer>("MotionVectors", null, typeof(MeshFilter));
		motionVectors.material = new Material(Shader.Find("Standard"));
		// The wheel gets its own Rigidbody and mesh components. Its motionVectorRenderer is the
		// separate MotionVectors renderer, which has its own Standard material.
		ExampleWheelController wheel = Add<ExampleWheelController>("Wheel", null, typeof(Rigidbody), typeof(MeshFilter), typeof(MeshRenderer));
		wheel.acceleration = 20;
		wheel.motionVectorRenderer = motionVectors;
	}

	static void VoxelModel()
	{
		DrawVoxelModel model = Add<DrawVoxelModel>("VoxelModel", null);
		// Ten children, Piece0 to Piece9, each with a MeshFilter and a MeshRenderer.
		for (int i = 0; i < 10; i++)
		{
			Make("Piece" + i, model, typeof(MeshFilter), typeof(MeshRenderer));
		}
	}
}
