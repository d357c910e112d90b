using UnityEngine;

/// <summary>
/// The ride's extras: the ShootController and the "bullet" asset it fires, the bird groups
/// GamePlayScript spawns ("Birds1".."Birds3") and their floating bonus label, the bubble booster
/// (Bouncing and Bubble on one object, the icon's click reaching both) and CharacterCollisionScript's
/// debug overlay, drawn while the race HUD is up.
/// </summary>
public static partial class Scene
{
	public static GameObject BubbleObj, BubbleIcon;
	public static UILabel BubbleCount;

	static partial void RaceExtras()
	{
		Build.Obj("ShootController").Add<ShootController>();

		GamePlay.bird = new GameObject[3];
		for (int i = 0; i < 3; i++) GamePlay.bird[i] = (GameObject)Resources.Load("Birds" + (i + 1));
		Build.Label(GamePlayHUD, "BirdsHitBonusLabel");

		// The bubble: Bouncing spends the charges and shows the shield on the rider; Bubble lifts
		// him. The icon waits out of sight (x 200) until they slide it in.
		GameObject shield = Build.Obj("BubbleShield", Bigfoot);
		shield.Add<SpriteRenderer>().enabled = false;
		BubbleObj = Build.Obj("Bubble");
		BubbleObj.Add<SpriteRenderer>().enabled = false;
		BubbleObj.Add<CircleCollider2D>().radius = 0.4f;
		BubbleIcon = Build.Button(GamePlayHUD, "BubbleIcon", BubbleObj, "ApplyBubbleBooster");
		BubbleIcon.transform.localPosition = new Vector3(200, 0, 0);
		BubbleCount = Build.Label(GamePlayHUD, "BubbleCount", "2");
		Bouncing bouncing = BubbleObj.Add<Bouncing>();
		bouncing.bubble = shield.GetComponent<SpriteRenderer>();
		bouncing.Player = Bigfoot;
		bouncing.bikeRef = Motor;
		bouncing.boosterIcon = BubbleIcon;
		bouncing.countText = BubbleCount;
		bouncing.myLayerMask = 1 << LayerMask.NameToLayer("Ground");
		Bubble bubble = BubbleObj.Add<Bubble>();
		BubbleObj.GetComponent<Rigidbody2D>().isKinematic = true;
		BubbleObj.GetComponent<EdgeCollider2D>().points = new[] { new Vector2(-0.4f, 0), new Vector2(0.4f, 0) };
		bubble.player = Bigfoot;
		bubble.bikeRef = Motor;
		bubble.boosterIcon = BubbleIcon;
		bubble.myLayerMask = 1 << LayerMask.NameToLayer("Ground");

		Build.Obj("DebugOverlay", GamePlayHUD).Add<CharacterCollisionScript>();
	}

	static partial void RaceExtrasAssets()
	{
		Host.RegisterAsset("bullet", Bullet);
		for (int i = 1; i <= 3; i++)
		{
			int n = i;
			Host.RegisterAsset("Birds" + n, () => Birds("Birds" + n, n + 1));
		}
	}

	/// <summary>A bullet: it flies, burns ("CFX_FlameB") and blasts (the inactive effect) on a hit.</summary>
	static GameObject Bullet()
	{
		GameObject bullet = Build.Obj("bullet");
		BulletHandler handler = bullet.Add<BulletHandler>();
		handler.speed = 0.5f;
		CircleCollider2D collider = bullet.Add<CircleCollider2D>();
		collider.isTrigger = true;
		collider.radius = 0.2f;
		bullet.Add<SpriteRenderer>();
		bullet.Add<Rigidbody2D>().isKinematic = true;
		bullet.Add<AudioSource>().clip = Build.Clip("blast");
		Build.Obj("CFX_FlameB", bullet).Add<SpriteRenderer>();
		handler.effect = Build.Obj("Blast", bullet, false);
		handler.effect.Add<SpriteRenderer>();
		handler._AIDeathSounds = new[] { Build.Clip("ai_death1"), Build.Clip("ai_death2") };
		return bullet;
	}

	/// <summary>
	/// A group of birds in a rising line, the lowest in reach of the rider and of his bullets
	/// (the group is placed 3 units above the bike).
	/// </summary>
	static GameObject Birds(string name, int count)
	{
		GameObject group = Build.Obj(name);
		group.Add<AudioSource>().clip = Build.Clip("birds");
		for (int i = 0; i < count; i++)
		{
			GameObject bird = Build.Obj("Bird", group, 3f * i, -1.7f + 1.4f * i);
			CircleCollider2D collider = bird.Add<CircleCollider2D>();
			collider.isTrigger = true;
			collider.radius = 1.2f;
			Rigidbody2D body = bird.Add<Rigidbody2D>();
			body.isKinematic = true;
			body.mass = 100;
			bird.Add<UnityEngine.UI.Image>();
			bird.Add<BirdsAnimationController>().deathSprite = Sprite.Create(null, new Rect(0, 0, 0, 0), Vector2.zero);
			Build.Obj("Wings", bird).Add<UnityEngine.UI.Image>();
		}
		return group;
	}
}
