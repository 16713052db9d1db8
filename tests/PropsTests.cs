/*
 * Runs props in playable levels and in bare scenes, then checks how they react to engine messages:
 * projectiles, planes, punches, castles, bounce pads, teleports, holes, an observatory boss,
 * weather and small decorations. PropsTests uses LevelScene helpers. Body is Cthulhu's collider,
 * passed as the other collider in trigger messages. Solid makes a box-collider object at a given x
 * on a named layer. SmallPropsTests uses only GameTest helpers and needs no level. Time moves only
 * through Frames and EngineHost.Run, so each check sits after the wait the prop is expected to
 * need.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Enemy attacks and level props in a playable level.</summary>
public class PropsTests : LevelScene
{
	Collider Body { get { return cthulhuGo.GetComponent<Collider>(); } }

	/// <summary>
	/// Places the object at (x, 0, 0). The layer decides which projectile masks it matches: the
	/// default wall is ignored by shots, the floor layer is not.
	/// </summary>
	GameObject Solid(string name, float x, string layer = "Default")
	{
		GameObject go = Make(name, null, typeof(BoxCollider));
		go.layer = LayerMask.NameToLayer(layer);
		go.transform.position = new Vector3(x, 0, 0);
		return go;
	}

	[Fact]
	public void ShotsFlyAtCthulhuExplodeOnTheirLayersAndTheHelmetDeflectsSome()
	{
		Wear("helmet");
		// The configure step edits the pool's template before the level starts. Shots hit only the
		// floor and cthulhu layers, fly at speed 10 and do 20 damage, and the level doubles enemy
		// damage.
		BuildLevel(configure: () => {
			GenericProyectil template = In<Pool>(levelGo, "BulletPools/TankBulletPool").instance.GetComponent<GenericProyectil>();
			template.layerMask = new LayerMask[] { LayerMask.GetMask("floor", "cthulhu") };
			template.speed = 10;
			template.damage = 20;
			template.gameObject.SetActive(false);
			level.enemyDamageMultiplier = 2;
		});
		Play();
		EngineHost.Run(1.1f);
		GameObject shot = level.TankBulletPool.GetNext(new Vector3(10, 3, 0));
		Frames(5);
		// Fired from x 10, the shot faces left with scale -1. Its damage is 20 times the
		// multiplier 2, so 40. After five frames it has moved one unit, to x 9.
		Assert.Equal(-1f, shot.transform.localScale.x);
		Assert.Equal(40, shot.GetComponent<GenericProyectil>().damage);
		Assert.Equal(9f, shot.transform.position.x, 3);
		// The wall's Default layer is outside the mask, so the shot stays active. The floor layer
		// is inside it, so the shot is disabled and an explosion appears at its position.
		EngineHost.Send(shot, "OnTriggerEnter", Solid("wall", 9).collider);
		Frames(1);
		Assert.True(shot.activeSelf);
		EngineHost.Send(shot, "OnTriggerEnter", Solid("floor", 9, "floor").collider);
		Frames(1);
		Assert.False(shot.activeSelf);
		Assert.Equal(shot.transform.position, GameObject.Find("ExplotionA").transform.position);

		// The same copy again, from the right: it starts from its own damage and facing.
		Assert.Same(shot, level.TankBulletPool.GetNext(new Vector3(0.5f, 3, 0)));
		Assert.Equal(-1f, shot.transform.localScale.x);
		Assert.Equal(40, shot.GetComponent<GenericProyectil>().damage);
		// Fired from x 0.5 instead, the reused shot is expected to be gone within five frames.
		Frames(5);
		Assert.False(shot.activeSelf);

		// Eight shots hit Cthulhu one after another. The helmet is expected to deflect some but
		// not all, so the test accepts any count from 1 to 7.
		GameObject[] shots = Enumerable.Range(0, 8).Select(i => {
			GameObject s = level.TankBulletPool.GetNext(new Vector3(10, 3, 0));
			Frames(2);
			EngineHost.Send(s, "OnTriggerEnter", Body);
			Frames(1);
			return s;
		}).ToArray();
		GameObject[] deflected = shots.Where(s => s.activeSelf).ToArray();
		Assert.InRange(deflected.Length, 1, 7);
		EngineHost.Run(1f);
		// Deflected shots keep flying past x 10. All eight are inactive 1.6 seconds after the last
		// hit.
		Assert.All(deflected, s => Assert.True(s.activeSelf && s.transform.position.x > 10));
		EngineHost.Run(0.6f);
		Assert.All(shots, s => Assert.False(s.activeSelf));
	}

	[Fact]
	public void PlanesLaunchAfterTheWarningAndPunchesCastlesAndPadsHitCthulhu()
	{
		// Registers a Plane prefab carrying PlaneEnemy for the spawner to create.
		GameObject plane = EngineHost.NewPrefab("Plane");
		plane.AddComponent<PlaneEnemy>();
		BuildLevel(configure: () => level.enemyDamageMultiplier = 2);
		Play();
		GoSpawner spawner = Make("Spawner", null, typeof(GoSpawner)).GetComponent<GoSpawner>();
		spawner.transform.position = new Vector3(20, 2, 5);
		spawner.goToSpawn = plane;
		Animator warning = In<Animator>(guiGo, "Warning");
		Frames(1);
		// Entering the spawner twice is expected to create one plane only, at the spawner's
		// position. It also sets the GUI warning, whose object sits at y -0.5.
		EngineHost.Send(spawner.gameObject, "OnTriggerEnter", Body);
		EngineHost.Send(spawner.gameObject, "OnTriggerEnter", Body);
		PlaneEnemy[] planes = Object.FindObjectsOfType<PlaneEnemy>();
		Assert.Equal(new Vector3(20, 2, 5), planes.Single().transform.position);
		Assert.True(warning.GetBool("warning"));
		Assert.Equal(-0.5f, warning.transform.position.y, 4);
		// About a second later the warning reaches its explode state. A second after that the
		// spawner has destroyed itself.
		EngineHost.Run(1.05f);
		Assert.True(warning.GetBool("warningExplode"));
		EngineHost.Run(1f);
		Assert.True(spawner == null);
		Frames(10);
		// After ten frames the plane has moved left and faces left; eight seconds later it is
		// gone.
		Assert.True(planes[0].transform.position.x < 20 && planes[0].transform.localScale.x < 0);
		EngineHost.Run(8f);
		Assert.True(planes[0] == null);

		GameObject fist = Solid("fist", 1);
		fist.tag = "Punch";
		fist.AddComponent<Damage>().damage = 5;
		Frames(1);
		// A Punch-tagged object with Damage 5 leaves Cthulhu's life at 90, with the level's enemy
		// multiplier of 2 in force.
		Hit(fist);
		Assert.Equal(90, cthulhu.life);

		// Builds a castle at x 5 with a hidden bolt under its Electricity child and four
		// DestroyableGroupBox columns of two boxes each.
		GameObject castle = Solid("Castle", 5);
		Make("bolt", Make("Electricity", castle)).SetActive(false);
		Castle walls = castle.AddComponent<Castle>();
		walls.columns = Enumerable.Range(0, 4).Select(i => Make("column", castle, typeof(DestroyableGroupBox)).transform).ToArray();
		foreach (Transform column in walls.columns) {
			Make("box", column.gameObject);
			Make("box", column.gameObject);
		}
		Frames(1);
		// Cthulhu colliding with the castle drops life to 80 and adds a large push along negative
		// x. It also spawns a bolt copy at Cthulhu's position.
		EngineHost.Send(castle, "OnCollisionEnter", EngineHost.MakeCollision(cthulhuGo));
		Assert.Equal(80, cthulhu.life);
		Assert.Equal(-1500000f, body.addedForces.Last().x);
		Assert.True(GameObject.Find("bolt(Clone)").transform.position == cthulhuGo.transform.position);
		// Removing one box from each of the first three columns gives the first column's remaining
		// box gravity and clears that column's AddRigid. The castle keeps its collider.
		foreach (Transform column in walls.columns.Take(3)) {
			Object.Destroy(column.GetChild(0).gameObject);
		}
		EngineHost.Run(1f);
		Assert.True(walls.columns[0].GetChild(0).rigidbody.useGravity && !walls.columns[0].GetComponent<DestroyableGroupBox>().AddRigid);
		Assert.NotNull(castle.GetComponent<BoxCollider>());
		// Once the fourth column is gone, the castle loses its BoxCollider, gains a
		// DestroyableGroupBox and switches off its Electricity child.
		Object.Destroy(walls.columns[3].gameObject);
		EngineHost.Run(0.6f);
		Assert.Null(castle.GetComponent<BoxCollider>());
		Assert.NotNull(castle.GetComponent<DestroyableGroupBox>());
		Assert.False(castle.transform.Find("Electricity").gameObject.activeSelf);

		// Starting from velocity one, the bounce pad is expected to zero the velocity, set drag to
		// 10 and push up by 2,500,000.
		body.velocity = Vector3.one;
		EngineHost.Send(Solid("pad", 0).AddComponent<Bouncy>().gameObject, "OnTriggerEnter", Body);
		Assert.Equal(new Vector3(0, 2500000, 0), body.addedForces.Last());
		Assert.Equal(10f, body.drag);
		Assert.Equal(Vector3.zero, body.velocity);
	}

	[Fact]
	public void TeleportsAndHolesCarryCthulhuOnAndTheArrowTurnsToTheExit()
	{
		// The key stone update and the teleport Animator are set up in the configure step, before
		// play starts.
		BuildLevel(configure: () => {
			GameData.instance.UpdateKeyStone(2);
			cthulhuGo.transform.Find("teleport").gameObject.AddComponent<Animator>();
		});
		Play();
		GameObject stone = Make("migoKeystone", null, typeof(MigoKeyStone));
		GameObject arrow = Make("arrow", guiGo, typeof(GUIArrow));
		GameObject pair = Make("Teleports");
		GameObject a = Solid("A", 5), b = Solid("B", 30);
		a.transform.parent = b.transform.parent = pair.transform;
		a.AddComponent<Teleport>();
		b.AddComponent<Teleport>().initiWithBubbles = true;
		Frames(1);
		// A migoKeystone object made after that update is expected to be destroyed within one
		// frame.
		Assert.True(stone == null);
		// Touching teleport A pauses the game and shows the teleport animation in place of
		// Cthulhu's normal body. It also makes B a trigger and disables A's collider.
		EngineHost.Send(a, "OnCollisionEnter", EngineHost.MakeCollision(cthulhuGo));
		Assert.True(LevelData.game_pause && cthulhuGo.transform.Find("teleport/Normal").gameObject.activeSelf && !cthulhu.normal.gameObject.activeSelf);
		Assert.True(b.collider.isTrigger && !a.collider.enabled);
		// About half a second later Cthulhu stands on B with bubbles playing. Another half second
		// ends the pause and restores the normal body.
		EngineHost.Run(0.55f);
		Assert.Equal(b.transform.position, cthulhuGo.transform.position);
		Assert.True(cthulhu.bubbles.particles.isPlaying);
		EngineHost.Run(0.5f);
		Assert.False(LevelData.game_pause || cthulhuGo.transform.Find("teleport").gameObject.activeSelf);
		Assert.True(cthulhu.normal.gameObject.activeSelf);
		// The arrow's z angle changes with Cthulhu's position: 0 here, 270 at (60, 10), 180 at
		// (70, 0).
		Assert.Equal(0f, arrow.transform.localEulerAngles.z, 3);
		EngineHost.Run(0.6f);
		// A's collider is enabled again after a further 0.6 seconds.
		Assert.True(a.collider.enabled);
		cthulhuGo.transform.position = new Vector3(60, 10, 0);
		Frames(1);
		Assert.Equal(270f, arrow.transform.localEulerAngles.z, 3);

		cthulhuGo.transform.position = new Vector3(70, 0, 0);
		Frames(1);
		Assert.Equal(180f, arrow.transform.localEulerAngles.z, 3);
		GameObject hole = Solid("Hole", 70);
		hole.AddComponent<Hole>();
		// Entering the hole's trigger disables camera movement. Colliding with it then records 5
		// saved stars, and after 0.6 seconds sets Level10B to load through the Loading scene.
		EngineHost.Send(hole, "OnTriggerEnter", Body);
		Assert.True(Camera.main.GetComponent<CthulhuCamera>().DisbleameraMovement);
		Touch(Pickup("Star"));
		EngineHost.Send(hole, "OnCollisionEnter", EngineHost.MakeCollision(cthulhuGo));
		Assert.Equal(5, GameData.instance.savedStars);
		EngineHost.Run(0.6f);
		Assert.Equal("Level10B", GameData.load_level);
		Assert.Equal("Loading", EngineHost.RequestedScene);
	}

	[Fact]
	public void TheObservatoryWakesTheBossWhenAPartFallsAndItsBarFollowsItsEnergy()
	{
		BuildLevel();
		Play();
		GameObject bar = Make("BossBar", guiGo, typeof(UIPanel));
		UISprite red = Add<UISprite>("red", bar);
		BossEnergyBar energy = bar.AddComponent<BossEnergyBar>();
		// The boss starts inactive and shares its energy bar with the observatory.
		GameObject boss = Make("Boss3");
		boss.SetActive(false);
		BossHouse house = boss.AddComponent<BossHouse>();
		house.energyBar = energy;
		GameObject tower = Make("Observatory");
		GameObject dome = Make("dome", tower, typeof(BoxCollider), typeof(DestroyableBox));
		dome.tag = "Enemy";
		dome.GetComponent<DestroyableBox>().energy = 1;
		Make("mast", tower);
		Observatory watch = tower.AddComponent<Observatory>();
		watch.boss3 = boss;
		watch.energyBar = energy;
		Frames(1);
		// The hit plus the punch callback on the dome, which has energy 1, is expected to wake the
		// boss within a second and show the tutorial line.
		Hit(dome);
		cthulhu.OnHitPunch();
		EngineHost.Run(1f);
		Assert.True(boss.activeSelf);
		Assert.Equal("Except perhaps\u2026", tutorial.texto.text);
		EngineHost.Run(3f);
		// During the tutorial the bar is faded below 0.05 alpha. After three pages and 2.2 seconds
		// it is fully shown and the music has switched to the boss loop.
		Assert.True(bar.GetComponent<UIPanel>().alpha < 0.05f);
		for (int page = 0; page < 3; page++) {
			EngineHost.Send(tutorialArrow, "OnMouseDown");
			EngineHost.Send(tutorialArrow, "OnMouseUpAsButton");
		}
		EngineHost.Run(2.2f);
		Assert.Equal(1f, bar.GetComponent<UIPanel>().alpha);
		Assert.Equal("musicloop_bosses", Camera.main.audio.clip.name);

		// Damage 40 leaves the red fill at 0.6, which fits a full energy of 100. Sixty more
		// finishes the boss, and after 1.1 seconds the boss is destroyed and the bar hidden.
		house.ReceiveDamage(40);
		Assert.Equal(0.6f, red.fillAmount, 4);
		house.ReceiveDamage(60);
		EngineHost.Run(1.1f);
		Assert.True(house == null);
		Assert.Equal(0f, bar.GetComponent<UIPanel>().alpha);
	}
}

/// <summary>The props that need no level around them.</summary>
public class SmallPropsTests : GameTest
{
	[Fact]
	public void SmallPropsDoWhatTheirEventsSay()
	{
		GameObject cam = Make("cam");
		Rain rain = Add<Rain>("rain");
		Snow snow = Add<Snow>("snow");
		// Rain and snow follow the camera object. When it moves to (4, 6, 8), rain takes its x and
		// z and keeps y 10. Snow takes its x, sits at y 9 (the camera's 6 plus its own 3) and has
		// z 0.
		rain.camera = snow.camera = cam.transform;
		rain.transform.position = new Vector3(0, 10, 0);
		snow.transform.position = new Vector3(0, 3, 0);
		GameObject blast = Make("blast", null, typeof(Explode));
		GameObject fireworks = Make("fireworks");
		for (int i = 1; i <= 5; i++) {
			Make("Fire" + i, fireworks).SetActive(false);
		}
		fireworks.AddComponent<Fireworks>();
		GameObject holder = Make("holder");
		GameObject shine = Make("star", holder, typeof(StaticStar));
		Animator petrol = Make("petrol", null, typeof(Animator), typeof(PetrolRandom)).GetComponent<Animator>();
		GameObject cube = Make("CubeBomb", null, typeof(Rigidbody), typeof(CubeBomb), typeof(OnCollisionEvent));
		GameObject rock = Make("rock", null, typeof(Rigidbody), typeof(OnCollisionEvent));
		GameObject floor = Make("floor");
		floor.tag = "FirstFloor";
		GameObject blob = Make("shoglet", null, typeof(Rigidbody), typeof(SphereCollider));
		// The shoglet gets its own PhysicMaterial, starting with static friction 1. After landing
		// on the FirstFloor object it still has the same material instance, and its rigidbody is
		// frozen in x, z and rotation.
		PhysicMaterial own = blob.GetComponent<SphereCollider>().material = new PhysicMaterial();
		blob.AddComponent<ShogletAdded>();
		GameObject water = Make("water", null, typeof(BoxCollider));
		water.layer = LayerMask.NameToLayer("Water");
		GameObject bubbles = Make("bubbles", null, typeof(BoxCollider), typeof(ParticleSystem), typeof(Bubbles));
		bubbles.transform.position = new Vector3(0, -3, 0);
		bubbles.GetComponent<Bubbles>().StartState = true;
		Frames(1);

		cam.transform.position = new Vector3(4, 6, 8);
		Frames(1);
		Assert.Equal(new Vector3(4, 10, 8), rain.transform.position);
		Assert.Equal(new Vector3(4, 9, 0), snow.transform.position);
		Assert.Equal(1f, blob.GetComponent<SphereCollider>().material.staticFriction);
		EngineHost.Send(blob, "OnCollisionEnter", EngineHost.MakeCollision(floor));
		Assert.Same(own, blob.GetComponent<SphereCollider>().material);
		Assert.Equal(RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation, blob.rigidbody.constraints);
		// The cube bomb lands on the floor and the rock hits the cube, which freezes the rock's
		// rotation. A frame later the cube has no rigidbody and all three collision helpers are
		// removed.
		EngineHost.Send(cube, "OnCollisionEnter", EngineHost.MakeCollision(floor));
		EngineHost.Send(rock, "OnCollisionEnter", EngineHost.MakeCollision(cube));
		Assert.Equal(RigidbodyConstraints.FreezeRotation, rock.rigidbody.constraints);
		EngineHost.Send(blast, "OnAnimaEnd");
		// Deactivating the star is expected to destroy its holder by the next frame.
		shine.SetActive(false);
		// Leaving the water hides and stops the bubbles at once. Half a second later they are
		// active and playing again.
		EngineHost.Send(bubbles, "OnTriggerExit", water.collider);
		Assert.False(bubbles.activeSelf || bubbles.GetComponent<ParticleSystem>().isPlaying);
		Frames(1);
		Assert.True(holder == null);
		Assert.Null(cube.rigidbody);
		Assert.True(cube.GetComponent<OnCollisionEvent>() == null && rock.GetComponent<OnCollisionEvent>() == null && blob.GetComponent<ShogletAdded>() == null);
		EngineHost.Run(0.5f);
		Assert.False(blast.activeSelf);
		Assert.True(bubbles.activeSelf && bubbles.GetComponent<ParticleSystem>().isPlaying);
		// Half a second in, the petrol animator is moving and its PetrolRandom component has
		// removed itself.
		Assert.True(petrol.GetBool("move") && petrol.GetComponent<PetrolRandom>() == null);
		// Fireworks show one of the five fires at first and all five after a further 2.2 seconds.
		Assert.Single(fireworks.transform.Cast<Transform>(), t => t.gameObject.activeSelf);
		EngineHost.Run(2.2f);
		Assert.All(fireworks.transform.Cast<Transform>(), t => Assert.True(t.gameObject.activeSelf));
		fireworks.SetActive(false);
		fireworks.SetActive(true);
		EngineHost.Run(3f);

		GameObject ground = Make("ground", null, typeof(BoxCollider));
		ground.transform.position = new Vector3(20, 0, 0);
		GameObject tank = Make("tank", null, typeof(BoxCollider));
		tank.transform.position = new Vector3(20, 2.5f, 0);
		Transform shadow = Make("shadow", tank, typeof(Shadow)).transform;
		// Checked before any frame passes. The ground's top is at 0.5, so at tank y 2.5 the
		// shadow's local y is -1.99, just above it. At y 4.5 it is -3.99 with half scale, and with
		// the ground gone its scale is zero.
		Assert.Equal(-1.99f, shadow.localPosition.y, 4);
		Assert.Equal(Vector3.one, shadow.localScale);
		tank.transform.position = new Vector3(20, 4.5f, 0);
		Frames(1);
		Assert.Equal(-3.99f, shadow.localPosition.y, 4);
		Assert.Equal(0.5f, shadow.localScale.x, 4);
		ground.SetActive(false);
		Frames(1);
		Assert.Equal(Vector3.zero, shadow.localScale);
	}
}
