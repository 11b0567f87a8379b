/*
 * Each test builds a game scene with Scene.Game and spawns one scene object by prefab name. It
 * then drives frames with Scene.Run (a span of time), Scene.Until (a condition and a bound) or
 * Host.Frame (one frame). It checks placement, scale, state and the "sound ..." entries that
 * Scene.Count tallies. A destroyed object compares equal to null through the engine's null rule,
 * so waits such as carrier == null end only when the object is really gone. Remaining lives tell a
 * charged miss (2 left) from one that costs nothing (3 left).
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The game scene's objects, each put in play as the example's spawn action does.
/// </summary>
public class EnemyTests
{
	[Fact]
	public void CarrierCurvesToItsDropPointDropsOnceThenFallsToAChargedMiss()
	{
		AdriftGame game = Scene.Game();
		Carrier carrier = Scene.Spawn<Carrier>(game, "Carrier");
		// The carrier enters from above the top edge of the first screen's bounds.
		Assert.True(carrier.transform.position.y > game.GetScreenBounds(0).max.y);

		Vector3 last = carrier.transform.position;
		float firstDx = 0f, lastDx = 0f;
		int still = 0;
		// Sampled every frame until the first AirlockLaunch sound: firstDx keeps taking each step
		// until one is not zero, lastDx holds the sideways step of the latest frame that moved,
		// and still counts frames in a row without movement, reset by any move.
		Scene.Until(() =>
		{
			Vector3 pos = carrier.transform.position;
			firstDx = firstDx == 0f ? pos.x - last.x : firstDx;
			lastDx = pos == last ? lastDx : pos.x - last.x;
			still = pos == last ? still + 1 : 0;
			last = pos;
			return Scene.Count("sound AirlockLaunch") > 0;
		}, 20);
		// For example a first step of 0.05 allows a last step under 0.01, so the path has bent
		// from sideways to almost straight down.
		Assert.True(Mathf.Abs(lastDx) < Mathf.Abs(firstDx) * 0.2f, "the heading turns to straight down");
		// At least 170 motionless frames right before the launch sound show the pause before the
		// drop.
		Assert.True(still >= 170, "stopped for the drop delay");
		// InRange is inclusive at both ends, so any count from min to min plus variance passes.
		Assert.InRange(Scene.All<Mech>().Count, carrier.m_SpawnChildrenMin, carrier.m_SpawnChildrenMin + carrier.m_SpawnChildrenVariance);

		// Removing the mechs leaves only the carrier to count: one launch sound in all means it
		// dropped once, and two lives left mean its departure was charged.
		foreach (Mech mech in Scene.All<Mech>())
		{
			Object.Destroy(mech.gameObject);
		}
		Scene.Until(() => carrier == null, 20);
		Assert.Equal(1, Scene.Count("sound AirlockLaunch"));
		Assert.Equal(2, Scene.Lives(game));
	}

	[Fact]
	public void GroupCarriersTakeTheirSlotsDropInTurnAgainAndAgainThenRiseAway()
	{
		AdriftGame game = Scene.Game();
		float maxX = game.GetScreenBounds(0).max.x;
		// With maxX 6 the five slots are x = -2, 2, 0, 4, -4: the inner thirds, then the centre,
		// then the outer two thirds.
		float[] slotX = { -maxX / 3, maxX / 3, 0, maxX * 2 / 3, -maxX * 2 / 3 };
		Carrier[] carriers = new Carrier[5];
		for (int i = 0; i < 5; i++)
		{
			carriers[i] = game.AddObjectToScene(Scenes.Prefabs["Carrier"], Vector3.zero).GetComponent<Carrier>();
			carriers[i].m_Formation = Carrier.Formation.GROUP;
			carriers[i].SetFormationPosition(i);
			// The third argument compares to three decimal places.
			Assert.Equal(slotX[i], carriers[i].transform.position.x, 3);
		}
		// One frame runs before the carriers are started.
		Host.Frame();
		foreach (Carrier c in carriers)
		{
			c.StartMoving();
			c.StartDropping();
		}

		// Five launches come before the first carrier is checked below the top edge; sixty
		// launches across five carriers mean they keep dropping rather than once each.
		Scene.Until(() => Scene.Count("sound AirlockLaunch") >= 5, 20);
		Assert.True(carriers[0].transform.position.y < game.GetScreenBounds(0).max.y);
		Scene.Until(() => Scene.Count("sound AirlockLaunch") >= 60, 60);
		foreach (Carrier c in carriers)
		{
			Assert.Equal(0.1f, c.m_GroupDropDelay, 3);
			// Scene.Get reads the named m_nNumChildren field; each carrier's must exceed its
			// minimum.
			Assert.True((int)Scene.Get(c, "m_nNumChildren") > c.m_SpawnChildrenMin);
		}

		foreach (Carrier c in carriers)
		{
			c.StartRising();
		}
		// Once rising, every carrier must be destroyed within the bound.
		Scene.Until(() => System.Array.TrueForAll(carriers, c => c == null), 30);
	}

	[Fact]
	public void MechSlowsFromItsLaunchFallsUnderGravityStaysInsideTheSidesAndIsAChargedMiss()
	{
		AdriftGame game = Scene.Game();
		Mech mech = Scene.Spawn<Mech>(game, "Mech");
		// Placed 0.4 inside the right edge at height 5, so any drift right shows in the edge check
		// below.
		Scene.Place(mech, game.GetScreenBounds(0).max.x - 0.4f, 5f);
		Scene.Until(() => mech.GetState() == AdriftGame.ObjectState.ALIVE, 5);

		float y0 = mech.transform.position.y;
		Scene.Run(1f);
		float y1 = mech.transform.position.y;
		Scene.Run(1f);
		// The drop over the second second must exceed the first, e.g. 1 then 3 units, which a
		// constant speed would fail.
		Assert.True(y0 - y1 < y1 - mech.transform.position.y, "falls faster and faster");

		float maxX = game.GetScreenBounds(0).max.x;
		Scene.Until(() =>
		{
			// Checked every frame while the mech lives: its right side, x plus half the sprite
			// width, may pass maxX by at most 0.001.
			Assert.True(mech == null || mech.transform.position.x + mech.GetComponent<PackedSprite>().width / 2 <= maxX + 0.001f);
			return mech == null;
		}, 30);
		Assert.Equal(2, Scene.Lives(game));
	}

	[Fact]
	public void DestroyedDropperSplitsIntoFrozenMinesButDiesWithoutMinesOnTheShield()
	{
		AdriftGame game = Scene.Game();
		MineDropper dropper = Scene.Spawn<MineDropper>(game, "MineDropper");
		// Frozen before the hit, so the mines it splits into must come out frozen too.
		dropper.Freeze(true);
		dropper.Hit();
		Scene.Run(0.1f);
		Assert.Equal(1, Scene.Count("sound MineSplit"));
		Assert.InRange(Scene.All<Mine>().Count, 2, 6);
		// Every mine's m_bIsFrozen field is read by name.
		Assert.All(Scene.All<Mine>(), mine => Assert.True((bool)Scene.Get(mine, "m_bIsFrozen")));
		Assert.True(dropper == null);

		MineDropper onShield = Scene.Spawn<MineDropper>(game, "MineDropper");
		// With the shield on and the dropper placed low at y -6.5, it dies without splitting:
		// MineSplit stays at the single one from the first dropper while one ExplodeMine is added.
		game.GetShield().SetShieldState(true);
		Scene.Place(onShield, 0f, -6.5f);
		Scene.Run(0.1f);
		Assert.True(onShield == null);
		Assert.Equal(1, Scene.Count("sound ExplodeMine"));
		Assert.Equal(1, Scene.Count("sound MineSplit"));
	}

	[Fact]
	public void MineStopsAtItsLaunchDistanceThenHomesFasterAnimatedOnItsTarget()
	{
		AdriftGame game = Scene.Game();
		Mine mine = Scene.Spawn<Mine>(game, "Mine");
		Scene.Until(() => mine.GetState() == AdriftGame.ObjectState.ALIVE, 5);
		// Once alive it has travelled farther than m_LaunchDistance from (0, 5, 0).
		Assert.True((mine.transform.position - new Vector3(0f, 5f, 0f)).magnitude > mine.m_LaunchDistance);

		Vector3 target = mine.m_Target.transform.position;
		float distance = (target - mine.transform.position).magnitude;
		Scene.Run(0.1f);
		// The framerate 0.1 seconds in is the baseline; two seconds on it must be higher and the
		// mine closer to where the target stood when captured.
		float fps = mine.GetComponent<PackedSprite>().GetCurAnim().framerate;
		Scene.Run(2f);
		Assert.True((target - mine.transform.position).magnitude < distance);
		Assert.True(mine.GetComponent<PackedSprite>().GetCurAnim().framerate > fps);
		// The blast area reaches wider than the sprite itself.
		Assert.True(mine.GetBlastRect().size.x > mine.GetComponent<PackedSprite>().width);

		Scene.Until(() => mine == null, 10);
		Assert.Equal(1, Scene.Count("sound ExplodeMine"));
		Assert.Equal(2, Scene.Lives(game));
	}

	[Fact]
	public void MeteorCrossesToTheFarSideAndAMeteorFromAnAllyGrowsFromItsSpot()
	{
		AdriftGame game = Scene.Game();
		Meteor meteor = Scene.Spawn<Meteor>(game, "Meteor");
		// The spawn side decides the direction: from the right every later x must be below the
		// start, from the left none may be, since the comparison must equal fromRight.
		bool fromRight = meteor.transform.position.x > 0;
		float x = meteor.transform.position.x;
		Scene.Until(() =>
		{
			Assert.True(meteor == null || (meteor.transform.position.x < x) == fromRight);
			return meteor == null;
		}, 15);

		Meteor fromAlly = game.AddObjectToScene(Scenes.Prefabs["Meteor"], Vector3.zero).GetComponent<Meteor>();
		// Launched from (1, 2, 0): one frame later it sits at height 2 at m_StartScale, and two
		// seconds later it has grown to full scale 1.
		fromAlly.LaunchFromAlly(new Vector3(1f, 2f, 0f));
		Host.Frame();
		Assert.Equal(fromAlly.m_StartScale, fromAlly.transform.localScale.x, 3);
		Assert.Equal(2f, fromAlly.transform.position.y, 3);
		Scene.Run(2f);
		Assert.Equal(1f, fromAlly.transform.localScale.x, 3);
	}

	[Fact]
	public void AllyFallsGrowingAndTiltingSwapsItsMaterialsOnceWhenTargetedAndDiesBelow()
	{
		AdriftGame game = Scene.Game();
		Ally ally = Scene.Spawn<Ally>(game, "Ally");
		Scene.Run(0.1f);
		float y = ally.transform.position.y, scale = ally.transform.localScale.x;
		// Position, scale and the rotation's x component are taken 0.1 seconds in, so a second
		// later the ally must be lower, larger and pitched differently.
		Quaternion pitch = ally.transform.localRotation;
		Scene.Run(1f);
		Assert.True(ally.transform.position.y < y && ally.transform.localScale.x > scale);
		Assert.NotEqual(pitch.x, ally.transform.localRotation.x);

		// Half a second after being touched its first material is named ally_targeted.
		ally.SetState(AdriftGame.ObjectState.TOUCHED);
		Scene.Run(0.5f);
		Assert.Equal("ally_targeted", ally.renderer.materials[0].name);
		Scene.Until(() => ally == null, 20);
	}

	[Fact]
	public void AlienGrowsThenSplatsShowingItsSplatsThenSlidesAndFades()
	{
		AdriftGame game = Scene.Game();
		AlienEject alien = Scene.Spawn<AlienEject>(game, "AlienEject");
		// GetComponentsInChildren lists the object's own components first, then children depth
		// first, so sprites[1] and [2] are child sprites; [1] starts hidden.
		PackedSprite[] sprites = alien.GetComponentsInChildren<PackedSprite>();
		Assert.True(sprites[1].IsHidden());
		// The Squish sound marks the splat: by then the scale has reached m_TargetScale, one
		// ExplodeMech sound has played and both child sprites show.
		Scene.Until(() => Scene.Count("sound Squish") > 0, 5);
		Assert.Equal(alien.m_TargetScale, alien.transform.localScale.x, 3);
		Assert.Equal(1, Scene.Count("sound ExplodeMech"));
		Assert.False(sprites[1].IsHidden() || sprites[2].IsHidden());

		Scene.Run(0.5f);
		float y = alien.transform.position.y;
		// Both child sprites must reach an alpha of exactly 0 while the alien keeps sliding down.
		Scene.Until(() => sprites[1].Color.a == 0f && sprites[2].Color.a == 0f, 6);
		Assert.True(alien.transform.position.y < y);
	}

	[Fact]
	public void PortoletRisesGrowingShrinksNearItsTargetThenHangsFallsAndIsNotCharged()
	{
		AdriftGame game = Scene.Game();
		Portolet pod = Scene.Spawn<Portolet>(game, "Portolet");
		// The object named Abductor is the height the pod is measured against.
		GameObject target = GameObject.Find("Abductor");
		float y = pod.transform.position.y;
		Scene.Run(1f);
		Assert.True(pod.transform.position.y > y && pod.transform.localScale.x > 0.2f);

		// Within 4 units below that object the pod shrinks over the next 0.2 seconds.
		Scene.Until(() => target.transform.position.y - pod.transform.position.y < 4f, 10);
		float scale = pod.transform.localScale.x;
		Scene.Run(0.2f);
		Assert.True(pod.transform.localScale.x < scale);

		// Forced to HANGING_OUT, it must move on to FALLING by itself and then be destroyed, with
		// all three lives left.
		pod.SetAbductState(Portolet.AbductState.HANGING_OUT);
		Scene.Until(() => pod.GetAbductState() == Portolet.AbductState.FALLING, 10);
		Scene.Until(() => pod == null, 60);
		Assert.Equal(3, Scene.Lives(game));
	}

	[Theory]
	[InlineData("ChargeSatellite", "sound Charge")]
	[InlineData("FreezeSatellite", "sound SatFreeze")]
	[InlineData("DeathSatellite", "sound SatDeath")]
	public void TouchedSatelliteChargesAlongItsBeamThenDeactivates(string kind, string sound)
	{
		AdriftGame game = Scene.Game();
		Satellite sat = Scene.Spawn<Satellite>(game, kind);
		Scene.Run(1f);
		sat.SetState(AdriftGame.ObjectState.TOUCHED);
		// One frame after the touch the kind's sound has played once and all num_particles beam
		// particles exist.
		Host.Frame();
		Assert.Equal(1, Scene.Count(sound));
		Assert.Equal(sat.num_particles, sat.particleEmitter.particles.Length);
		Particle[] beam = sat.particleEmitter.particles;
		Assert.True((beam[0].position - sat.transform.position).magnitude < 1f);
		// Particle 50 lies nearer the target than the satellite does, so the beam runs toward it;
		// this needs at least 51 particles.
		Assert.True((beam[50].position - sat.target.transform.position).magnitude < (sat.transform.position - sat.target.transform.position).magnitude);

		Scene.Run(2f);
		Assert.All(sat.particleEmitter.particles, p => Assert.InRange(p.size, 0f, 6f));
		// 2 seconds plus m_ChargeTime - 1.9 puts the check 0.1 seconds past the charge time after
		// the touch, e.g. 3.1 seconds for a charge time of 3.
		Scene.Run(sat.m_ChargeTime - 1.9f);
		Assert.False(sat.canTouch());
		Assert.Equal(AdriftGame.ObjectState.ALIVE, sat.GetState());
		Assert.Equal("satellite_off", sat.renderer.materials[0].name);
		Assert.Empty(sat.particleEmitter.particles);
		// The charge shows on the station: its particle renderer's first material becomes charge.
		Assert.Equal("charge", game.m_Station.GetComponent<ParticleRenderer>().materials[0].name);

		// Pressing and releasing on the spent satellite leaves it ALIVE.
		Scene.Finger(true, sat.transform.position);
		Scene.Finger(false, sat.transform.position);
		Assert.Equal(AdriftGame.ObjectState.ALIVE, sat.GetState());
	}

	[Fact]
	public void MissedAnimalsCostNothingASavedCowPlaysItsSaveAndAPigGoesAtOnce()
	{
		AdriftGame game = Scene.Game();
		SpaceCow missed = Scene.Spawn<SpaceCow>(game, "SpaceCow");
		Scene.Spawn<SpacePig>(game, "SpacePig");
		// A cow and a pig left alone must both leave within the bound, costing no life and showing
		// no points.
		Scene.Until(() => missed == null && Scene.All<SpacePig>().Count == 0, 10);
		Assert.Equal(3, Scene.Lives(game));
		Assert.Empty(Scene.All<PointText>());

		SpaceCow cow = Scene.Spawn<SpaceCow>(game, "SpaceCow");
		cow.Hit();
		Scene.Run(0.3f);
		// 0.3 seconds after the hit the cow plays animation index 2, then it is gone within a
		// second.
		Assert.Equal(2, cow.GetComponent<PackedSprite>().CurAnimIndex);
		Scene.Until(() => cow == null, 1f);

		SpacePig pig = Scene.Spawn<SpacePig>(game, "SpacePig");
		pig.Hit();
		// A hit pig is gone after 0.05 seconds.
		Scene.Run(0.05f);
		Assert.True(pig == null);
	}

	[Fact]
	public void ShootingStarCrossesRightToLeftAndIsSwitchedOffAfterItsTrail()
	{
		AdriftGame game = Scene.Game();
		ShootingStar star = Scene.Spawn<ShootingStar>(game, "ShootingStar");
		// It starts right of the screen and is DEAD only once past the left edge.
		Assert.True(star.transform.position.x > game.GetScreenBounds(0).max.x);
		Scene.Until(() => star.GetState() == AdriftGame.ObjectState.DEAD, 5);
		Assert.True(star.transform.position.x < game.GetScreenBounds(0).min.x);
		// It stays active 0.3 seconds after dying and is switched off by 0.6 seconds.
		Scene.Run(0.3f);
		Assert.True(star.gameObject.active);
		Scene.Run(0.3f);
		Assert.False(star.gameObject.active);
	}
}
