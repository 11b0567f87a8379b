using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Touching, firing, scoring, charges, the shield, sounds and the helpers of the game scene, and
/// the rules they rest on.
/// </summary>
public class PlayTests
{
	[Fact]
	public void AFingerMarksWhatItCrossesAndLiftingItFiresALaserPerTargetButNotAtSatellites()
	{
		AdriftGame game = Scene.Game();
		MineDropper dropper = Scene.Spawn<MineDropper>(game, "MineDropper");
		SpaceCow cow = Scene.Spawn<SpaceCow>(game, "SpaceCow");
		Satellite sat = Scene.Spawn<Satellite>(game, "ChargeSatellite");
		Scene.Place(dropper, -3f, 5f);
		Scene.Place(cow, 3f, -5f);
		Scene.Place(sat, 0f, 0f);
		// Run(0.05f) is RoundToInt(3) = three frames, which gives the spawned objects frames to
		// settle before the finger goes down.
		Scene.Run(0.05f);

		// Finger converts the world point through Camera.main and runs one frame, so each touch is
		// handled before the next assert.
		Scene.Finger(true, dropper.transform.position);
		Assert.Equal(AdriftGame.ObjectState.TOUCHED, dropper.GetState());
		Scene.Finger(true, cow.transform.position);
		Scene.Finger(true, sat.transform.position);
		Assert.Equal(3, Scene.Count("sound TargetShip"));
		Assert.Equal(1, Scene.Count("sound Charge"));
		// Lifting over the satellite leaves it TOUCHED, while both ships become TARGETED and get
		// one laser each; the cow's laser is the SaveLaser clone.
		Scene.Finger(false, sat.transform.position);

		Assert.Equal(AdriftGame.ObjectState.TARGETED, dropper.GetState());
		Assert.Equal(AdriftGame.ObjectState.TARGETED, cow.GetState());
		Assert.Equal(AdriftGame.ObjectState.TOUCHED, sat.GetState());
		Assert.Equal(2, Scene.All<Laser>().Count);
		Assert.Single(Scene.All<Laser>().FindAll(l => l.name == "SaveLaser(Clone)"));
		Assert.Equal(1, Scene.Count("sound Laser"));
		Assert.Equal(1, Scene.Count("sound SaveLaser"));
		// Scene.Get walks base types to read the private field, which has risen to 2 after two
		// ships were targeted in one stroke.
		Assert.Equal(2f, (float)Scene.Get(dropper, "m_fMultiplier"));
	}

	/// <summary>
	/// Marks the target TOUCHED and fires at it alone, then returns the first ALIVE laser in
	/// Host.Objects. This assumes no older laser is still ALIVE, or Find could return that one
	/// instead.
	/// </summary>
	static Laser Shoot(AdriftGame game, MovingObject target)
	{
		target.SetState(AdriftGame.ObjectState.TOUCHED);
		game.m_Station.Shoot(new GameObject[] { target.gameObject });
		return Scene.All<Laser>().Find(l => l.GetState() == AdriftGame.ObjectState.ALIVE);
	}

	[Fact]
	public void LaserHitsItsTargetDiesWithoutOneIsRemovedAfterItsTrailAndHitsNothingOnTheBonusLevel()
	{
		AdriftGame game = Scene.Game();
		MineDropper dropper = Scene.Spawn<MineDropper>(game, "MineDropper");
		Scene.Place(dropper, 0f, 5f);
		Laser laser = Shoot(game, dropper);
		// Until fails after 60 frames.
		Scene.Until(() => dropper.GetState() >= AdriftGame.ObjectState.DYING, 1);
		Assert.True(laser.GetState() >= AdriftGame.ObjectState.DYING);
		// The laser lingers after its hit: it still exists at 12 frames but is destroyed by 24.
		// The implicit bool of a Unity object turns false once the object is destroyed.
		Scene.Run(0.2f);
		Assert.True(laser);
		Scene.Run(0.2f);
		Assert.False(laser);

		// Destroying the target before the laser arrives leaves the laser DEAD within three
		// frames.
		MineDropper gone = Scene.Spawn<MineDropper>(game, "MineDropper");
		laser = Shoot(game, gone);
		Object.Destroy(gone.gameObject);
		Scene.Run(0.05f);
		Assert.Equal(AdriftGame.ObjectState.DEAD, laser.GetState());

		// Game(true) builds the special scene; the test waits for the cow's sprite to reach
		// animation index 2 before the second shot, whose laser dies while its target stays
		// TARGETED.
		game = Scene.Game(true);
		SpaceCow cow = Scene.Spawn<SpaceCow>(game, "SpaceCow");
		Shoot(game, cow);
		Scene.Until(() => cow.GetComponent<PackedSprite>().CurAnimIndex == 2, 1);
		MineDropper spared = Scene.Spawn<MineDropper>(game, "MineDropper");
		Scene.Place(spared, 0f, 5f);
		laser = Shoot(game, spared);
		Scene.Until(() => laser.GetState() == AdriftGame.ObjectState.DEAD, 1);
		Assert.Equal(AdriftGame.ObjectState.TARGETED, spared.GetState());
	}

	/// <summary>
	/// Returns the last SpriteText with non-empty text in Host.Objects order, or null when there is
	/// none.
	/// </summary>
	static SpriteText LastText()
	{
		return Scene.All<SpriteText>().FindLast(t => t.Text != "");
	}

	[Fact]
	public void HitsScoreValueTimesMultiplierAndThreeChargedMissesEndTheGameWithItsScoreRecorded()
	{
		Scene.NewPrefs();
		PlayerPrefs.SetInt("GameValue", 1);
		AdriftGame game = Scene.Start(false, false);

		MineDropper dropper = Scene.Spawn<MineDropper>(game, "MineDropper");
		dropper.SetMultiplier(350);
		dropper.Hit();
		// The value 350 is shown after SetMultiplier(350) followed by Hit.
		Assert.Equal("350", LastText().Text);

		// Each dropper placed at y = -12 is charged -100 after one frame, shown as a sinking text
		// (m_MoveY < 0), and removes one life icon: 2, 1, then 0.
		for (int lives = 2; lives >= 0; lives--)
		{
			MineDropper missed = Scene.Spawn<MineDropper>(game, "MineDropper");
			Scene.Place(missed, 0f, -12f);
			Host.Frame();
			Assert.Equal("-100", LastText().Text);
			Assert.True(LastText().GetComponent<PointText>().m_MoveY < 0);
			Assert.Equal(lives, Scene.Lives(game));
		}
		Assert.Equal(AdriftGame.GameState.GAME_OVER, game.GetGameState());
		Assert.Equal("leaderboard", Application.TakeLevelToLoad());
		HighScores scores = new GameObject().AddComponent<HighScores>();
		// A fresh HighScores reads the recorded score: 350 - 3 × 100 = 50, stored under TIMED with
		// GameValue 1; nothing is stored under ARCADE.
		Assert.Equal(50, scores.GetHighestScoreOfType(AdriftGame.GameType.TIMED).m_Score);
		Assert.Null(scores.GetHighestScoreOfType(AdriftGame.GameType.ARCADE));
	}

	[Fact]
	public void ChargeRaisesTheShotLevelFreezeHoldsEverythingAndDeathHitsEverythingElse()
	{
		AdriftGame game = Scene.Game();
		ParticleRenderer particles = game.m_Station.GetComponent<ParticleRenderer>();
		// Six charges cap the shot level at 5, and the Charge pitch follows 1 + 0.1 × (level - 1):
		// the sixth charge still gives 1.4, checked to three decimals.
		for (int level = 1; level <= 6; level++)
		{
			Satellite charge = Scene.Spawn<Satellite>(game, "ChargeSatellite");
			charge.SetState(AdriftGame.ObjectState.TOUCHED);
			Host.Frame();
			Assert.Equal(Mathf.Min(level, 5), game.GetShotLevel());
			Assert.Equal(1f + 0.1f * (Mathf.Min(level, 5) - 1), Scene.Source("Charge").pitch, 3);
		}
		Assert.Equal(5, Scene.All<ChargeTank>().FindAll(t => t.GetComponent<PackedSprite>().CurAnimIndex == 1).Count);

		// A death charge starts while a freeze runs: each ends with its own type.
		MineDropper dropper = Scene.Spawn<MineDropper>(game, "MineDropper");
		Satellite freeze = Scene.Spawn<Satellite>(game, "FreezeSatellite");
		freeze.SetState(AdriftGame.ObjectState.TOUCHED);
		Host.Frame();
		Assert.Equal("freeze", particles.materials[0].name);
		// The height is taken while the freeze holds. It is unchanged after the death charge
		// starts, has dropped 1.8 s later while the death particles remain, and the dropper is
		// gone 1.5 s after that, when the material returns to "charge".
		float y = dropper.transform.position.y;
		Scene.Run(1.5f);
		Satellite death = Scene.Spawn<Satellite>(game, "DeathSatellite");
		death.SetState(AdriftGame.ObjectState.TOUCHED);
		Host.Frame();
		Assert.Equal("death", particles.materials[0].name);
		Assert.Equal(y, dropper.transform.position.y);
		Scene.Run(1.8f);
		Assert.Equal("death", particles.materials[0].name);
		Assert.True(dropper.transform.position.y < y);
		Scene.Run(1.5f);
		Assert.True(dropper == null);
		Assert.Equal("charge", particles.materials[0].name);
		Assert.True(death && freeze);
	}

	[Fact]
	public void ShieldFadesInHoldsFadesOutAndKillsWhatDipsBelowItForNothing()
	{
		AdriftGame game = Scene.Game();
		Shield shield = game.GetShield();
		// The shield object stays inactive until SetShieldState(true). One frame later it is still
		// faint (alpha under 0.5) and its ShieldEarth loop is playing.
		Assert.False(shield.gameObject.active);
		shield.SetShieldState(true);
		Host.Frame();
		float alpha = shield.renderer.material.color.a;
		Assert.True(alpha < 0.5f && Scene.Source("ShieldEarth").isPlaying);

		Mech mech = Scene.Spawn<Mech>(game, "Mech");
		// A Mech at y = -6.8 dies within six frames, with its explosion sound and no PointText, so
		// no score is given.
		Scene.Place(mech, 0f, -6.8f);
		Scene.Run(0.1f);
		Assert.True(mech == null);
		Assert.Equal(1, Scene.Count("sound ExplodeMech"));
		Assert.Empty(Scene.All<PointText>());

		// At 0.3 s before the shield's duration ends, its alpha is above the first value; 0.5 s
		// later the shield is off, its object is inactive and its loop has stopped.
		Scene.Run(shield.m_ShieldDuration - 0.3f);
		Assert.True(shield.GetShieldState() && shield.renderer.material.color.a > alpha);
		Scene.Run(0.5f);
		Assert.False(shield.GetShieldState() || shield.gameObject.active || Scene.Source("ShieldEarth").isPlaying);

		// A pause does not run the shield's time down.
		shield.SetShieldState(true);
		Host.Broadcast("OnApplicationPause", true);
		Scene.Run(shield.m_ShieldDuration + 1f);
		Host.Broadcast("OnApplicationPause", false);
		Scene.Run(0.1f);
		Assert.True(shield.GetShieldState() && Scene.Source("ShieldEarth").isPlaying);
		Scene.Run(shield.m_ShieldDuration + 0.2f);
		Assert.False(shield.GetShieldState() || Scene.Source("ShieldEarth").isPlaying);

		// With the persistant state set, the shield is still on after more than its duration has
		// passed.
		shield.SetPersistantState(true);
		Scene.Run(shield.m_ShieldDuration + 1f);
		Assert.True(shield.GetShieldState());
	}

	[Fact]
	public void LoopsPauseAndResumeOneShotsFinishGameOverStopsLoopsTheBeamCountsAndVolumeClamps()
	{
		Scene.NewPrefs();
		// The stored SoundValue becomes every source's volume at start.
		PlayerPrefs.SetFloat("SoundValue", 0.4f);
		AdriftGame game = Scene.Start(false, false);
		Assert.Equal(0.4f, Scene.Source("Laser").volume);
		SoundManager sound = game.m_SoundManager;
		sound.PlaySound(SoundManager.SoundTypes.SHIELD_EARTH);
		sound.PlaySound(SoundManager.SoundTypes.LASER);
		// Pausing stops the ShieldEarth loop while the Laser one-shot keeps playing; unpausing
		// resumes the loop.
		Host.Broadcast("OnApplicationPause", true);
		Host.Frame();
		Assert.False(Scene.Source("ShieldEarth").isPlaying);
		Assert.True(Scene.Source("Laser").isPlaying);
		Host.Broadcast("OnApplicationPause", false);
		Host.Frame();
		Assert.True(Scene.Source("ShieldEarth").isPlaying);

		// Tractor beam plays are counted: two plays need two stops before the source goes quiet.
		sound.PlaySound(SoundManager.SoundTypes.TRACTOR_BEAM);
		sound.PlaySound(SoundManager.SoundTypes.TRACTOR_BEAM);
		sound.StopSound(SoundManager.SoundTypes.TRACTOR_BEAM);
		Assert.True(Scene.Source("TractorBeam").isPlaying);
		sound.StopSound(SoundManager.SoundTypes.TRACTOR_BEAM);
		Assert.False(Scene.Source("TractorBeam").isPlaying);

		// SetVolume clamps to the range 0 to 1.
		sound.SetVolume(1.5f);
		Assert.Equal(1f, Scene.Source("Laser").volume);
		sound.SetVolume(-1f);
		Assert.Equal(0f, Scene.Source("Laser").volume);

		MineDropper dropper = Scene.Spawn<MineDropper>(game, "MineDropper");
		// Three charged misses end the game, and the end of the game stops the ShieldEarth loop.
		for (int i = 0; i < 3; i++)
		{
			game.HitOrMiss(dropper, -100);
		}
		Host.Frame();
		Assert.False(Scene.Source("ShieldEarth").isPlaying);
	}

	[Fact]
	public void PointTextRisesSwellsAndFadesAwayOrSinksWhenInverted()
	{
		AdriftGame game = Scene.Game();
		MineDropper dropper = Scene.Spawn<MineDropper>(game, "MineDropper");
		// After 15 frames the text has risen, grown beyond scale 1 and is still more than half
		// opaque; by 45 frames it has been destroyed.
		game.InvaderDestroyedCallback(dropper.gameObject, 1f);
		SpriteText text = LastText();
		float y = text.transform.position.y;
		Scene.Run(0.25f);
		Assert.True(text.transform.position.y > y && text.transform.localScale.x > 1f && text.Color.a > 0.5f);
		Scene.Run(0.5f);
		Assert.True(text == null);

		// A -100 miss makes a text that sinks instead.
		game.HitOrMiss(dropper, -100);
		text = LastText();
		y = text.transform.position.y;
		Scene.Run(0.25f);
		Assert.True(text.transform.position.y < y);
	}

	[Fact]
	public void SetPatternPlacesEachPatternsFivePositions()
	{
		AdriftGame game = Scene.Game();
		// AddObjectToScene is used without a frame, so SetPattern alone sets the position.
		Mech mech = game.AddObjectToScene(Scenes.Prefabs["Mech"], Vector3.zero).GetComponent<Mech>();
		// t is half a mech height above the top of the screen and m is a third of the half-width.
		// Each row lists x, y pairs, read at pos*2 and pos*2+1; for example, pattern 1 at pos 2
		// gives (0, t).
		float w = 0.6f, h = 0.6f, t = game.GetScreenBounds(0).max.y + h / 2, m = game.GetScreenBounds(0).max.x / 3;
		float[,] expected =
		{
			{ -2 * m, t + 2 * h, -m, t + h, 0, t, m, t + h, 2 * m, t + 2 * h },
			{ 0, t, 0, t + 3 * h, w, t + 1.5f * h, 0, t + 1.5f * h, -w, t + 1.5f * h },
			{ 0, t, 0, t + 1.5f * h, 0, t + 3 * h, 0, t + 4.5f * h, 0, t + 6 * h },
			{ -w, t, 0, t, w, t, 0, t + 1.5f * h, 0, t + 3 * h },
			{ -2.5f * w, t + 2 * h, 1.25f * w, t, 0, t + 4 * h, 2.5f * w, t + 2 * h, -1.25f * w, t },
			{ -2 * m, t + 3 * h, -2 * m, t, 0, t, 2 * m, t, 2 * m, t + 3 * h },
			{ -m, t, m, t, 0, t + 1.5f * h, m, t + 3 * h, -m, t + 3 * h },
			{ -m, t + h, 0, t, m, t + h, m, t, -m, t },
		};
		for (int pattern = 1; pattern <= 8; pattern++)
		{
			for (int pos = 0; pos < 5; pos++)
			{
				mech.SetPattern(pattern, pos);
				Assert.Equal(expected[pattern - 1, pos * 2], mech.transform.position.x, 3);
				Assert.Equal(expected[pattern - 1, pos * 2 + 1], mech.transform.position.y, 3);
			}
		}
	}

	[Fact]
	public void SmoothRandomChangesLittleOverAFrameAndMuchOverLongerTimes()
	{
		Scene.Game();
		// Within one frame both samples move less than 0.1; after 120 frames the vector has moved
		// more than 0.1.
		Vector3 a = SmoothRandom.GetVector3(100f);
		float f = SmoothRandom.Get(10000f);
		Host.Frame();
		Assert.True((SmoothRandom.GetVector3(100f) - a).magnitude < 0.1f);
		Assert.True(Mathf.Abs(SmoothRandom.Get(10000f) - f) < 0.1f);
		Scene.Run(2f);
		Assert.True((SmoothRandom.GetVector3(100f) - a).magnitude > 0.1f);
	}

	[Fact]
	public void ANewGameSendsWaveOnesThreeObjectsAndWhenTheyAreClearedWaveTwoBringsFour()
	{
		Scene.NewPrefs();
		// Waves are left on here, so the scene starts with the first wave's three objects;
		// clearing them makes wave 2 with four objects within three frames.
		AdriftGame game = Scene.Start(false, true);
		Assert.Equal(3, Scene.All<MovingObject>().Count);
		foreach (MovingObject mo in Scene.All<MovingObject>())
		{
			Object.Destroy(mo.gameObject);
		}
		Scene.Run(0.05f);
		Assert.Equal(4, Scene.All<MovingObject>().Count);
		Assert.Equal(2, game.m_Wave);
	}

	[Fact]
	public void HitWithTwoHitPointsGoesBackToAliveThenDiesOnceOnly()
	{
		AdriftGame game = Scene.Game();
		MineDropper dropper = Scene.Spawn<MineDropper>(game, "MineDropper");
		// With 2 HP the first hit returns the dropper to ALIVE without a score. The second hit
		// kills it, and the third hit adds no second PointText.
		dropper.m_HP = 2;
		dropper.SetState(AdriftGame.ObjectState.TARGETED);
		dropper.Hit();
		Assert.Equal(AdriftGame.ObjectState.ALIVE, dropper.GetState());
		Assert.Empty(Scene.All<PointText>());
		dropper.Hit();
		dropper.Hit();
		Assert.Equal(AdriftGame.ObjectState.DYING, dropper.GetState());
		Assert.Single(Scene.All<PointText>());
	}

	[Fact]
	public void AnObjectGonePastASideIsNotAChargedMiss()
	{
		AdriftGame game = Scene.Game();
		MineDropper dropper = Scene.Spawn<MineDropper>(game, "MineDropper");
		// Leaving past the side, even far below the screen, marks the dropper DEAD and keeps all
		// three lives.
		Scene.Place(dropper, game.GetScreenBounds(0).max.x + 3f, -12f);
		Host.Frame();
		Assert.Equal(AdriftGame.ObjectState.DEAD, dropper.GetState());
		Assert.Equal(3, Scene.Lives(game));
	}

	[Fact]
	public void FindAngleCoversAllFourQuadrants()
	{
		AdriftGame game = Scene.Game();
		MineDropper dropper = Scene.Spawn<MineDropper>(game, "MineDropper");
		// FindAngle is private and is called through reflection. (1,-1) gives 7π/4, so angles run
		// from 0 to 2π, one quadrant per odd multiple of π/4.
		MethodInfo find = typeof(MovingObject).GetMethod("FindAngle", BindingFlags.Instance | BindingFlags.NonPublic);
		float[] expected = { 1, 3, 5, 7 };
		Vector3[] vectors = { new Vector3(1, 1, 0), new Vector3(-1, 1, 0), new Vector3(-1, -1, 0), new Vector3(1, -1, 0) };
		for (int i = 0; i < 4; i++)
		{
			Assert.Equal(expected[i] * Mathf.PI / 4, (float)find.Invoke(dropper, new object[] { vectors[i] }), 4);
		}
	}

	[Fact]
	public void LivesIgnoreCountsAboveThreeAndTheMeterFillsAndEmpties()
	{
		AdriftGame game = Scene.Game();
		game.m_LivesGUI.SetLife(2);
		// A count of 4 is ignored, so the two lives set before it remain.
		game.m_LivesGUI.SetLife(4);
		Assert.Equal(2, Scene.Lives(game));
		game.m_LivesGUI.SetLife(0);
		Assert.Equal(0, Scene.Lives(game));

		// After levels 4, 2 and 0 in turn, the test expects the first two tanks to remain at index
		// 1 and the other three at 0.
		game.m_ChargeMeter.SetChargeLevel(4);
		game.m_ChargeMeter.SetChargeLevel(2);
		game.m_ChargeMeter.SetChargeLevel(0);
		Assert.Equal(new int[] { 1, 1, 0, 0, 0 }, Scene.All<ChargeTank>().ConvertAll(t => t.GetComponent<PackedSprite>().CurAnimIndex));
	}

	[Fact]
	public void ExplosionsPickAVariantAtARandomPitch()
	{
		AdriftGame game = Scene.Game();
		// With seed 3, twenty plays pick both variants, and each pitch lies between 1 and 1.25.
		for (int i = 0; i < 20; i++)
		{
			game.m_SoundManager.PlaySound(SoundManager.SoundTypes.EXPLODE);
		}
		Assert.True(Scene.Count("sound Explode1") > 0 && Scene.Count("sound Explode2") > 0);
		Assert.InRange(Scene.Source("Explode1").pitch, 1f, 1.25f);
	}
}
