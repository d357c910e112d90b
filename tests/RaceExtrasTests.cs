using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The race's extras (flips and air, birds, shooting, the bubble booster) and the debug overlay.</summary>
public class RaceExtrasTests
{
	static CarController2D[] AiRiders() { return Host.SceneObjects().Where(g => g.CompareTag("AI") && g.activeInHierarchy).Select(g => g.GetComponent<CarController2D>()).ToArray(); }
	static FlipDetector Flips { get { return Scene.Bigfoot.GetComponent<FlipDetector>(); } }
	static GameObject Group() { return Host.SceneObjects().FirstOrDefault(g => g.name.StartsWith("Birds") && g.name.EndsWith("(Clone)")); }
	static GameObject Bullet() { return Host.SceneObjects().FirstOrDefault(g => g.name == "bullet(Clone)"); }

	static void Airborne(bool inAir)
	{
		Scene.Bigfoot.GetComponentInChildren<FrontWheel>().isInAir = inAir;
		Scene.Bigfoot.GetComponentInChildren<BackWheel>().isInAir = inAir;
	}

	[Fact]
	public void OffTheRampALeanedFlipAndTheAirPay()
	{
		Play.Race();
		int coins = Scene.Score.coinOwned, picked = Scene.Bigfoot.GetComponent<CoinHandler>().coinsPicked;
		UICamera.Press(Commands.Find("Throttle"), true);
		// Off the ramp's lip (x 48) both wheels leave the ground.
		Play.Until(() => Flips.onAir && Scene.Bigfoot.transform.position.x > 48, 6);
		UICamera.Press(Commands.Find("Throttle"), false);
		Assert.Contains("\"Flip Bonus +50\"", Play.Do("press Back 1.1"));
		Play.Until(() => Flips.airBonusText.text != "", 1);
		Assert.Contains("\"Air Bonus +10\"", Commands.View());
		Assert.Equal(coins + 60 + Scene.Bigfoot.GetComponent<CoinHandler>().coinsPicked - picked, Scene.Score.coinOwned);
		Assert.DoesNotContain("Flip Bonus", Play.Do("wait 1"));
		Assert.Equal(CarController2D.PlayerStates.Running, Scene.Motor.playerState);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void FlipCountsPast200EitherWayAndTheCountRestarts()
	{
		Play.Start();
		FlipDetector flips = Flips;
		int coins = Scene.Score.coinOwned;
		// Turning on the ground counts for nothing: the count restarts at takeoff.
		flips.count.totalRotation = 300;
		Host.Run(0.1f);
		Airborne(true);
		Host.Run(0.1f);
		Assert.True(flips.onAir);
		Assert.Equal(0, flips.count.totalRotation);
		flips.count.totalRotation = 200;
		Host.Run(0.1f);
		Assert.Equal(coins, Scene.Score.coinOwned);
		flips.count.totalRotation = 201;
		Host.Run(0.1f);
		Assert.Equal(coins + 50, Scene.Score.coinOwned);
		Assert.Equal(0, flips.count.totalRotation);
		flips.count.totalRotation = -201;
		Host.Run(0.1f);
		Assert.Equal(coins + 100, Scene.Score.coinOwned);
	}

	[Fact]
	public void AirPaysWholeSecondsOnlyPastTheMinimum()
	{
		Play.Start();
		FlipDetector flips = Flips;
		int coins = Scene.Score.coinOwned;
		Airborne(true);
		Host.Run(0.9f);
		Airborne(false);
		Host.Run(0.1f);
		Assert.Equal(coins, Scene.Score.coinOwned);
		Assert.Equal("", flips.airBonusText.text);
		Airborne(true);
		Host.Run(1.9f);
		Airborne(false);
		Host.Run(0.1f);
		Assert.Equal(coins + 10, Scene.Score.coinOwned);
		Assert.Equal("Air Bonus +10", flips.airBonusText.text);
		Assert.Equal(1, flips.air_points);
	}

	[Fact]
	public void BirdsComeAheadFlyLeftPayTheRiderAndLeave()
	{
		Play.Race();
		Play.Until(() => Group() != null, 16);
		GameObject group = Group();
		float spawned = Time.timeSinceLevelLoad;
		Assert.Equal(Scene.Bigfoot.transform.position.x + 20, group.transform.position.x, 1);
		Transform bird = group.transform.GetChild(0);
		float x = bird.position.x;
		int coins = Scene.Score.coinOwned;
		Host.Run(0.5f);
		Assert.True(bird.position.x < x - 2);
		// The lowest bird flies into the standing rider.
		Play.Until(() => Scene.Score.coinOwned != coins, 5);
		Assert.Equal(coins + 5, Scene.Score.coinOwned);
		Assert.Contains("\"Coins +5\"", Commands.View());
		// A bird with no group pays the rider too.
		GameObject lone = (GameObject)Object.Instantiate(group.transform.GetChild(1).gameObject);
		Host.Frame();
		lone.transform.position = Scene.Bigfoot.transform.position;
		Host.Run(0.1f);
		Assert.Equal(coins + 10, Scene.Score.coinOwned);
		Play.Until(() => group == null, 7);
		// The next group came 5-15 s (whole seconds from a truncated time) after the first.
		Play.Until(() => Group() != null, 8);
		Assert.InRange(Time.timeSinceLevelLoad - spawned, 4, 15.1f);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ShotsKnockAnAiRiderOffButNeverTheShooterAndPayForEachBird()
	{
		Play.Race();
		Play.Do("wait 0.9", "key W");
		GameObject bullet = Bullet();
		Assert.NotNull(bullet);
		Assert.Equal(Scene.Bigfoot, bullet.GetComponent<BulletHandler>().shootingGameObject);
		// It overtakes the AI riders, who rode off ahead; the shooter is passed over.
		CarController2D hit = null;
		Play.Until(() => (hit = AiRiders().FirstOrDefault(c => c.playerState == CarController2D.PlayerStates.Die)) != null, 3);
		Assert.True(hit.transform.position.x > Scene.Bigfoot.transform.position.x + 5);
		Assert.Equal(CarController2D.PlayerStates.Running, Scene.Motor.playerState);
		Assert.True(hit.CharacterDragable.activeSelf);
		Assert.True(bullet.GetComponent<BulletHandler>().effect.activeSelf);
		Play.Until(() => hit.playerState == CarController2D.PlayerStates.Running, 2.2f);
		Assert.False(hit.transform.FindChild("2D ragdoll side view_DragAI").gameObject.activeSelf);
		Assert.True(bullet == null);

		// Shot up at the sky, with nobody in its way, it flies out its lifetime (3 s) and goes.
		Play.Do("wait 3", "press Back 0.3", "key W");
		bullet = Bullet();
		Host.Run(2.6f);
		Assert.True(bullet != null && !bullet.GetComponent<BulletHandler>().effect.activeSelf);
		Host.Run(0.4f);
		Assert.True(bullet == null);

		// A shot into a bird group pays 5 for every bird in it but the one the rider has hit.
		Play.Until(() => Group() != null, 16);
		GameObject group = Group();
		int coins = Scene.Score.coinOwned, birds = group.GetComponentsInChildren<BirdsAnimationController>().Length;
		Play.Until(() => Scene.Score.coinOwned != coins, 5);
		ShootController.pInstance.Shoot(group.transform.GetChild(1).position, Vector3.zero, Scene.Bigfoot);
		Host.Run(0.1f);
		Assert.Equal(coins + 5 * birds, Scene.Score.coinOwned);

		// An AI rider's shot passes over its shooter and downs the player.
		CarController2D shooter = AiRiders().First(c => c.playerState == CarController2D.PlayerStates.Running);
		ShootController.pInstance.Shoot(shooter.transform.position, Vector3.zero, shooter.gameObject);
		Host.Run(0.1f);
		Assert.Equal(CarController2D.PlayerStates.Running, shooter.playerState);
		ShootController.pInstance.Shoot(Scene.Bigfoot.transform.position, Vector3.zero, shooter.gameObject);
		Host.Run(0.1f);
		Assert.Equal(CarController2D.PlayerStates.Die, Scene.Motor.playerState);

		// Into the ground it blasts, and its flame goes out.
		ShootController.pInstance.Shoot(new Vector3(5, 1, 0), Vector3.down, Scene.Bigfoot);
		bullet = Host.SceneObjects().Last(g => g.name == "bullet(Clone)");
		Host.Run(0.3f);
		Assert.True(bullet.GetComponent<BulletHandler>().effect.activeSelf);
		Assert.Null(bullet.transform.FindChild("CFX_FlameB"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BubbleShowsFadesAndLiftsTheRiderForThreeSeconds()
	{
		Play.Race();
		SpriteRenderer shield = Scene.Bigfoot.transform.FindChild("BubbleShield").GetComponent<SpriteRenderer>();
		Bouncing bouncing = Scene.BubbleObj.GetComponent<Bouncing>();
		// Two charges; none is spent while a bubble is up.
		Play.Do("key LeftShift", "key LeftShift");
		Assert.True(shield.enabled);
		Assert.Equal(1, bouncing.Count);
		Play.Do("wait 36");
		Assert.False(shield.enabled);
		Assert.Contains("\"1\"", Commands.View());
		Play.Do("wait 1");
		Assert.Equal(0, Scene.BubbleIcon.transform.localPosition.x);

		// The icon's booster, the second charge, lifts the bike one unit and lets it down after 3 s.
		float y = Scene.Bigfoot.transform.position.y;
		Play.Do("click BubbleIcon");
		Assert.Equal(0, bouncing.Count);
		Assert.Equal(y + 1, Scene.Bigfoot.transform.position.y, 1);
		Assert.False(Scene.BubbleObj.GetComponent<Rigidbody2D>().isKinematic);
		Play.Do("wait 3.1");
		Assert.Equal(y, Scene.Bigfoot.transform.position.y, 1);
		Assert.True(Scene.BubbleObj.GetComponent<Rigidbody2D>().isKinematic);

		// After a crash it only slides the icon out, and with no charge left no bubble shows.
		Scene.Bigfoot.GetComponentInChildren<BodyTrigger_>().PlayerCrashed();
		Assert.False(Bouncing.isEnabled);
		y = Scene.Bigfoot.transform.position.y;
		Scene.BubbleIcon.transform.localPosition = new Vector3(100, 0, 0);
		Play.Do("click BubbleIcon", "wait 1");
		Assert.False(shield.enabled);
		Assert.Equal(y, Scene.Bigfoot.transform.position.y, 1);
		Assert.True(Scene.BubbleObj.GetComponent<Rigidbody2D>().isKinematic);
		Assert.Equal(200, Scene.BubbleIcon.transform.localPosition.x);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void DebugOverlayKillsTheRiderAndRestartReloads()
	{
		Assert.Contains("GUI: [Kill] [Restart]", Play.Race());
		Play.Do("click Kill");
		Assert.False(Scene.Bigfoot.activeSelf);
		Assert.False(Scene.Bigfoot.transform.FindChild("BackWheelPivot/BackWheel").gameObject.activeSelf);
		Assert.False(Scene.Bigfoot.transform.FindChild("FrontWheelPivot/FrontWheel").gameObject.activeSelf);
		// The AI riders keep theirs.
		Assert.All(AiRiders(), ai => Assert.True(ai.GetComponentInChildren<BackWheel>().gameObject.activeSelf && ai.GetComponentInChildren<FrontWheel>().gameObject.activeSelf));
		string view = Play.Do("click Restart", "wait 1");
		Assert.Contains("Main_Menu", view);
		Assert.True(GameObject.Find("Bigfoot").activeSelf);
		Assert.Empty(Host.Errors);
	}
}
