/*
 * Tests that build small scenes on the stub engine and check behaviour components after simulated
 * time. Static builders create a tagged camera, a player, a configured zombie and a spawn manager.
 * Each test then advances the engine, with Engine.Step for a single frame or Engine.Run for a span
 * of seconds. It then asserts on positions, facing, animator parameters or component fields.
 * Components whose public fields are filled right after AddComponent are created inside
 * Engine.Build callbacks, while the rest are made directly. Private fields are reached through the
 * Get and Set helpers, and several tests also assert that Exceptions is empty.
 */
using System.Collections.Generic;
using System.Reflection;
using Colorful;
using LANBEVIA;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Cameras and helpers, the legacy NavMesh AIs, the asset pieces.
/// </summary>
public class ComponentTests : GameTest
{
    // ---- builders ----

    static GameObject Go(string name, Vector3 position, params System.Type[] components)
    {
        var go = new GameObject(name, components);
        // The new object has no parent, so setting position writes its localPosition directly.
        go.transform.position = position;
        return go;
    }

    static Camera MainCamera(Vector3 position, Quaternion rotation)
    {
        Camera cam = Go("Camera", position, typeof(Camera)).GetComponent<Camera>();
        // The MainCamera tag is how code that looks for the main camera finds this one.
        cam.tag = "MainCamera";
        cam.transform.rotation = rotation;
        return cam;
    }

    static Transform Player(Vector3 position)
    {
        GameObject player = Go("Player", position, typeof(BoxCollider));
        // It is tagged Player so that components searching by that tag pick it up, and the
        // BoxCollider gives it a body for triggers and rays.
        player.tag = "Player";
        return player.transform;
    }

    static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
    {
        // Vectors match when their difference is shorter than tolerance, so the default 1e-3
        // demands near equality on all axes together.
        Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + " got " + actual);
    }

    // A Walker (agent-driven) zombie whose skin animator has the layer-1 "Base"/"Attack" states.
    static ZombieAI Zombie(Vector3 position, Transform player, float speed = 3f)
    {
        ZombieAI zombie = null;
        Engine.Build(() =>
        {
            GameObject go = Go("Zombie", position, typeof(Rigidbody), typeof(Health), typeof(NavMeshAgent), typeof(Animator));
            // The agent stops 1 unit from its goal, the same value as the reach trigger's radius
            // set next.
            go.GetComponent<NavMeshAgent>().stoppingDistance = 1f;
            SphereCollider reach = go.AddComponent<SphereCollider>();
            reach.isTrigger = true;
            reach.radius = 1f;
            // The skin is a child with its own Animator holding the layer-1 states; later asserts
            // read the zombie's MoveState integer from this animator.
            var skin = new GameObject("Skin", typeof(Animator));
            skin.transform.SetParent(go.transform);
            var states = new RuntimeAnimatorController();
            states.SetEntryState(1, "Base");
            states.AddTriggerState("Attack", 1, "Attack", 1f, "Base");
            skin.GetComponent<Animator>().runtimeAnimatorController = states;
            zombie = go.AddComponent<ZombieAI>();
            zombie.randomSkin = false;
            // The skin goes into slot 7, matching the walkType of 7 given to SetZombieInfo below;
            // randomSkin is turned off first.
            zombie.ZombieSkins = new GameObject[8];
            zombie.ZombieSkins[7] = skin;
        });
        // SetZombieInfo runs after Build; hitRate 2 and respawnWaitTime 1 are the intervals that
        // the attack and release tests below count against.
        zombie.SetZombieInfo(new ZombieType { zombieClass = ZombieClass.Walker, walkType = 7, speed = speed, turnSpeed = 5f, hitRate = 2f, respawnWaitTime = 1f, playerTarget = player });
        return zombie;
    }

    static void Spawner(int searchLayer)
    {
        // The tests pass a mask of 1, which selects layer 0, the layer their walls are left on.
        new GameObject("Spawn").AddComponent<SpawnManager>().searchLayer = searchLayer;
    }

    // ---- cameras and helpers ----

    [Fact]
    public void CameraController_ThrowsGrenadesAlongTheCameraCentreRay()
    {
        // Euler(-20, 90, 0) looks along +x tilted 20 degrees up, so the centre ray meets the
        // wall's near face at x 9.5 around y 3.5. The wall spans y -1 to 9 there, so the ray
        // strikes it.
        Camera cam = MainCamera(Vector3.zero, Quaternion.Euler(-20f, 90f, 0f));
        Engine.Build(() => cam.gameObject.AddComponent<CameraController>().bulletLayers = 1);
        Go("Wall", new Vector3(10f, 4f, 0f), typeof(BoxCollider)).transform.localScale = new Vector3(1f, 10f, 10f);
        Near(cam.transform.forward, CameraController.getThrowDirection());
        // Turned to face -x and tipped down, the ray finds nothing, and the throw direction is
        // still the camera's forward.
        cam.transform.rotation = Quaternion.Euler(10f, -90f, 0f);
        Near(cam.transform.forward, CameraController.getThrowDirection());
    }

    [Fact]
    public void ThirdPersonCam_FindsThePlayerFollowsAtItsOffsetAndOrbitsWithTheMouse()
    {
        Transform player = Player(new Vector3(5f, 0f, 0f));
        Transform cam = new GameObject("Camera").AddComponent<ThirdPersonCam>().transform;
        // One second lets the camera find the Player-tagged object and settle at its offset (0.65,
        // 1.75, -2.5) from it, here (5.65, 1.75, -2.5).
        Engine.Run(1f);
        Near(new Vector3(5.65f, 1.75f, -2.5f), cam.position);
        Input.SetAxis("Mouse X", 1f);
        Engine.Run(0.36f);
        Input.SetAxis("Mouse X", 0f);
        Engine.Run(2f);
        // The 0.36 s of mouse input count as 22 frames at 250 degrees per second and 1/60 s each,
        // about 91.7 degrees of yaw. The 2 s that follow let the camera settle there.
        float yaw = 22 * 250f / 60f;
        Near(Quaternion.Euler(0f, yaw, 0f) * Vector3.forward, cam.forward);
        // The offset turns with the yaw about the player, so the camera ends at the player's
        // position plus the rotated offset, within 0.01.
        Near(player.position + Quaternion.Euler(0f, yaw, 0f) * new Vector3(0.65f, 1.75f, -2.5f), cam.position, 0.01f);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void ThirdPersonCam_IsPulledInFrontOfAWallBehindThePlayer()
    {
        Player(Vector3.zero);
        Transform cam = null;
        Engine.Build(() =>
        {
            ThirdPersonCam tpc = new GameObject("Camera").AddComponent<ThirdPersonCam>();
            tpc.collisionLayers = 1;
            cam = tpc.transform;
        });
        // The slab spans z -1.6 to -1.4, between the player and the camera's usual z of -2.5, so
        // the camera has to come forward of it.
        Go("Wall", new Vector3(0.65f, 1.75f, -1.5f), typeof(BoxCollider)).transform.localScale = new Vector3(4f, 4f, 0.2f);
        Engine.Run(1f);
        // The expected z of -1.1 sits 0.3 in front of the wall's near face at -1.4.
        Near(new Vector3(0.65f, 1.75f, -1.1f), cam.position, 0.01f);
    }

    [Fact]
    public void FreeForm_UpdateCamSetsYawAndPitch()
    {
        var freeForm = new GameObject("Camera").AddComponent<ThirdPersonCamera.FreeForm>();
        // The first argument becomes yaw (Y angle 30) and the second becomes pitch (X angle 10).
        freeForm.UpdateCam(30f, 10f);
        Near(new Vector3(10f, 30f, 0f), freeForm.transform.eulerAngles);
    }

    [Fact]
    public void SmoothFollower_MovesByTheDeltaTimeItIsGivenAndSnapsOnReset()
    {
        var follower = new SmoothFollower(0.1f);
        // Velocity: target 1 + predicted 2 (moved 1 in 0.5 s) - position 0 = 3 per second, for 0.5 s.
        Near(new Vector3(1.5f, 0f, 0f), follower.Update(new Vector3(1f, 0f, 0f), 0.5f));
        // With reset true the follower jumps straight to the target (4, 0, 0) and its velocity
        // drops to zero.
        Near(new Vector3(4f, 0f, 0f), follower.Update(new Vector3(4f, 0f, 0f), 0.5f, true));
        Assert.Equal(Vector3.zero, follower.GetVelocity());
    }

    [Fact]
    public void JoystickHelper_ShowsItsImageOnlyWhileTheParentImageShows()
    {
        Image pad = new GameObject("Pad").AddComponent<Image>();
        Image knob = null;
        Engine.Build(() =>
        {
            knob = new GameObject("Knob").AddComponent<Image>();
            knob.gameObject.AddComponent<JoystickHelper>().parentImage = pad;
        });
        // Deactivating the pad's object hides the knob after one frame, and reactivating it shows
        // the knob again on the next.
        pad.gameObject.SetActive(false);
        Engine.Step();
        Assert.False(knob.enabled);
        pad.gameObject.SetActive(true);
        Engine.Step();
        Assert.True(knob.enabled);
    }

    [Fact]
    public void FPSDisplay_AveragesTheFrameTime()
    {
        FPSDisplay fps = new GameObject("FPS").AddComponent<FPSDisplay>();
        // The private running average starts at 0.016; 0.017 is that value moved a tenth of the
        // way toward the 0.026 s frame.
        Set(fps, "deltaTime", 0.016f);
        Engine.Step(0.026f);
        Assert.Equal(0.017f, Get<float>(fps, "deltaTime"), 5);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void SetMeshMaterials_PushesEveryMaterialIntoTheCanvasRenderer()
    {
        var materials = new List<Material> { new Material((Shader)null), new Material((Shader)null) };
        SetMeshMaterials mesh = null;
        Engine.Build(() =>
        {
            mesh = new GameObject("Mesh").AddComponent<SetMeshMaterials>();
            // The two materials are assigned in the same Build as AddComponent; afterwards the
            // renderer holds both, the second as the very same instance.
            mesh.Materials = materials;
        });
        CanvasRenderer renderer = mesh.GetComponent<CanvasRenderer>();
        Assert.Equal(2, renderer.materialCount);
        Assert.Same(materials[1], renderer.GetMaterial(1));
    }

    [Fact]
    public void IsVisibleFrom_TellsWhetherTheBoundsAreInsideTheView()
    {
        Camera cam = MainCamera(Vector3.zero, Quaternion.identity);
        // An identity camera at the origin looks along +z, so bounds at z 10 are in view and
        // bounds at z -10 are behind it.
        Assert.True(Go("Ahead", new Vector3(2f, 0f, 10f), typeof(MeshRenderer)).GetComponent<MeshRenderer>().IsVisibleFrom(cam));
        Assert.False(Go("Behind", new Vector3(0f, 0f, -10f), typeof(MeshRenderer)).GetComponent<MeshRenderer>().IsVisibleFrom(cam));
    }

    // ---- legacy NavMesh AIs ----

    [Fact]
    public void EnemyAI_WalksToItsTargetThenStopsAndTurnsToIt()
    {
        // The target lies 10 units away along (0.6, 0, -0.8), which is the facing the enemy is
        // expected to end with.
        GameObject target = Go("Target", new Vector3(6f, 0f, -8f));
        EnemyAI enemy = null;
        Engine.Build(() =>
        {
            GameObject go = Go("Enemy", Vector3.zero, typeof(NavMeshAgent), typeof(Animator));
            go.GetComponent<NavMeshAgent>().stoppingDistance = 2f;
            enemy = go.AddComponent<EnemyAI>();
            enemy.Target = target;
        });
        Animator anim = enemy.GetComponent<Animator>();
        Engine.Step();
        Assert.True(anim.GetBool("Move"));
        Engine.Run(5f);
        // With a stopping distance of 2 the agent halts between 1.9 and 2 units short, and the
        // Move flag is cleared.
        Assert.InRange(Vector3.Distance(enemy.transform.position, target.transform.position), 1.9f, 2f);
        Assert.False(anim.GetBool("Move"));
        Near(new Vector3(0.6f, 0f, -0.8f), enemy.transform.forward);
        // Moving the target half a unit aside, inside stopping distance, makes the enemy turn to
        // face +x without walking.
        target.transform.position = enemy.transform.position + new Vector3(0.5f, 0f, 0f);
        Engine.Run(2f);
        Assert.False(anim.GetBool("Move"));
        Near(Vector3.right, enemy.transform.forward);
    }

    // Each waitTime (1 s) it walks speed (2) x elapsed along the last path; a path shorter than that walk leaves it in place.
    [Theory]
    [InlineData(10f, 2f)]
    [InlineData(1f, 0f)]
    public void TestAI_WalksTheLastPathByTheTimeSinceItWasMade(float targetDistance, float walked)
    {
        Transform target = Go("Target", new Vector3(0f, 0f, targetDistance)).transform;
        TestAI ai = null;
        Engine.Build(() =>
        {
            ai = new GameObject("AI").AddComponent<TestAI>();
            ai.target = target;
            ai.speed = 2f;
        });
        // Two half-second steps make one waitTime and still leave it at the origin; the move shows
        // only after the third.
        Engine.Step(0.5f);
        Engine.Step(0.5f);
        Assert.Equal(Vector3.zero, ai.transform.position);
        Engine.Step(0.5f);
        Near(new Vector3(0f, 0f, walked), ai.transform.position);
    }

    [Fact]
    public void ZombieAI_ChasesThePlayerAttacksInReachAndHaltsInsideStoppingDistance()
    {
        Transform player = Player(Vector3.zero);
        ZombieAI zombie = Zombie(new Vector3(0f, 0f, 10f), player);
        Animator skin = zombie.ZombieSkins[7].GetComponent<Animator>();
        // One step is enough to switch to Walking, while the player, 10 units off, is not yet in
        // reach.
        Engine.Step();
        Assert.Equal(ZombieAI.MoveState.Walking, zombie.moveState);
        Assert.False(zombie.inRange);
        // Four seconds at speed 3 cover the 9 units to a stopping distance of 1, leaving it
        // between 0.9 and 1 away. In reach, it then schedules a hit.
        Engine.Run(4f);
        Assert.InRange(zombie.distanceFromTarget, 0.9f, 1f);
        Assert.True(zombie.inRange);
        Assert.True(zombie.nextHitTime > 0f);
        Assert.Equal(ZombieAI.MoveState.Idle, zombie.moveState);
        // MoveState 0 on the skin animator is the Idle state mirrored into the animation.
        Assert.Equal(0, skin.GetInteger("MoveState"));
        // Half a unit to its side the player is inside stopping distance, so the zombie stays idle
        // and only turns to face +x.
        player.position = zombie.transform.position + new Vector3(0.5f, 0f, 0f);
        Engine.Run(2f);
        Assert.Equal(ZombieAI.MoveState.Idle, zombie.moveState);
        Assert.Equal(0, skin.GetInteger("MoveState"));
        Near(Vector3.right, zombie.transform.forward, 0.01f);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void ZombieAI_AttacksAgainOnlyAfterItsHitRate()
    {
        Transform player = Player(Vector3.zero);
        // Starting 1.2 units away it is in reach at once, so the first step already schedules a
        // hit.
        ZombieAI zombie = Zombie(new Vector3(0f, 0f, 1.2f), player);
        Engine.Step();
        float first = zombie.nextHitTime;
        // The attack itself begins on the next step.
        Engine.Step();
        Assert.True(zombie.isAttacking);
        // After 1.5 s the attack has ended, but no new hit is scheduled until the 2 s hitRate has
        // passed.
        Engine.Run(1.5f);
        Assert.False(zombie.isAttacking);
        Assert.Equal(first, zombie.nextHitTime);
        // One more second crosses the 2 s hit rate, and a new, later hit time is set.
        Engine.Run(1f);
        Assert.True(zombie.nextHitTime > first);
    }

    // Past 25 units for respawnWaitTime, a zombie the player cannot see loses its agent (to be relocated); a seen one keeps it.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ZombieAI_FarZombieIsReleasedOnlyWhenOutOfSight(bool wall)
    {
        Transform player = Player(Vector3.zero);
        Spawner(1);
        if (wall)
        {
            // The wall at z 15 sits between the player at the origin and the zombie at z 40,
            // hiding the zombie.
            Go("Wall", new Vector3(0f, 1f, 15f), typeof(BoxCollider)).transform.localScale = new Vector3(4f, 4f, 0.5f);
        }
        // Speed 1 keeps it far off: after 1.2 s it is still about 38.8 units away, past the
        // 25-unit limit.
        ZombieAI zombie = Zombie(new Vector3(0f, 0f, 40f), player, 1f);
        // At 0.9 s it may already switch position, but respawnWaitTime (1 s) has not passed, so
        // the agent stays enabled.
        Engine.Run(0.9f);
        Assert.True(zombie.canSwitchPosition);
        Assert.True(zombie.GetComponent<NavMeshAgent>().enabled);
        // At 1.2 s the wait is over: the hidden zombie loses its agent and the seen one keeps it.
        Engine.Run(0.3f);
        Assert.Equal(!wall, zombie.GetComponent<NavMeshAgent>().enabled);
    }

    [Fact]
    public void ZombieHelper_ShowsTheZombieInViewAndHidesItOutOfView()
    {
        Transform player = Player(Vector3.zero);
        Spawner(1);
        // The camera at the origin looks along +z toward the zombie 20 units ahead.
        Camera cam = MainCamera(Vector3.zero, Quaternion.identity);
        ZombieAI zombie = Zombie(new Vector3(0f, 0f, 20f), player);
        Engine.Build(() =>
        {
            ZombieHelper helper = new GameObject("Helper").AddComponent<ZombieHelper>();
            helper.anObject = zombie.gameObject;
            helper.anObjCollider = zombie.GetComponent<SphereCollider>();
            helper.calculate = true;
        });
        Engine.Step();
        Assert.True(zombie.visible);
        // Turned to face -z, the camera no longer sees the zombie, which is hidden and has its
        // skin animator switched off.
        cam.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        Engine.Step();
        Assert.False(zombie.visible);
        Assert.False(zombie.ZombieSkins[7].GetComponent<Animator>().enabled);

        // Within 5 units it is shown and counts as seen even off camera, so its attack is not cut short.
        player.position = new Vector3(0f, 0f, 17f);
        Engine.Step();
        Engine.Step();
        Assert.True(zombie.visible);
        Assert.True(zombie.ZombieSkins[7].GetComponent<Animator>().enabled);
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void MeleeTrigger_PlaysTheMeleedReactionOfTheZombieItTouches()
    {
        AIAnimator zombie = null;
        Engine.Build(() =>
        {
            // The zombie body is kinematic with a capsule, and AIController is added after
            // AIAnimator and its skin within the same Build.
            GameObject go = Go("Zombie", Vector3.zero, typeof(Rigidbody), typeof(CapsuleCollider), typeof(AudioSource));
            go.GetComponent<Rigidbody>().isKinematic = true;
            zombie = go.AddComponent<AIAnimator>();
            zombie.ZombieSkins = new GameObject("Skin", typeof(Animator));
            go.AddComponent<AIController>();
        });
        // At z 3 the kinematic trigger knife is clear of the zombie's capsule, so no reaction
        // plays.
        GameObject knife = Go("Knife", new Vector3(0f, 0f, 3f), typeof(Rigidbody), typeof(BoxCollider), typeof(MeleeTrigger));
        knife.GetComponent<Rigidbody>().isKinematic = true;
        knife.GetComponent<BoxCollider>().isTrigger = true;
        Engine.Step();
        Assert.False(zombie._animator.GetBool("Meleed"));
        // Moved to z 0.5 it overlaps the capsule, and on the next step the contact sets Meleed on
        // the zombie's animator.
        knife.transform.position = new Vector3(0f, 0f, 0.5f);
        Engine.Step();
        Assert.True(zombie._animator.GetBool("Meleed"));
    }

    // ---- asset pieces ----

    static ParticleSystem Effect(string name, float duration, float lifetime)
    {
        ParticleSystem system = new GameObject(name, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        // Duration plus start lifetime bounds how long a system has live particles: 0.7 + 0.4 =
        // 1.1 s for the two parents below, and 2 + 1 = 3 s for the child.
        system.duration = duration;
        system.startLifetime = lifetime;
        return system;
    }

    // Play-on-awake systems, children included, start when their object becomes active.
    [Fact]
    public void CartoonFx_ShurikenEffectIsDestroyedOrDeactivatedOnceItsParticlesDie_AndLivesAgainWhenReactivated()
    {
        GameObject destroyed = Effect("Effect", 0.7f, 0.4f).gameObject, deactivated = Effect("Pooled", 0.7f, 0.4f).gameObject;
        Effect("Child", 2f, 1f).transform.SetParent(deactivated.transform);
        destroyed.AddComponent<CFX_AutoDestructShuriken>();
        deactivated.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
        // At 1 s the first effect is still inside its 1.1 s and exists.
        Engine.Run(1f);
        Assert.True(destroyed != null);
        // By 1.6 s it has died out and been destroyed; the comparison relies on Unity-style
        // equality, where a destroyed object equals null. The pooled effect is still held alive by
        // its 3 s child.
        Engine.Run(0.6f);
        Assert.True(destroyed == null);
        Assert.True(deactivated.activeSelf);
        // By 3.6 s the child has died out too, and the pooled effect is deactivated instead of
        // destroyed.
        Engine.Run(2f);
        Assert.True(deactivated != null);
        Assert.False(deactivated.activeSelf);
        // Reactivating restarts both systems: 2.8 s later they are still within the child's 3 s,
        // and 0.8 s more takes them past it.
        deactivated.SetActive(true);
        Engine.Run(2.8f);
        Assert.True(deactivated.activeSelf);
        Engine.Run(0.8f);
        Assert.False(deactivated.activeSelf);
    }

    [Fact]
    public void CartoonFx_EffectWithoutChildrenIsDestroyed()
    {
        GameObject parent = new GameObject("Burst");
        GameObject child = new GameObject("Spark");
        child.transform.SetParent(parent.transform);
        parent.AddComponent<CFX_AutodestructWhenNoChildren>();
        Engine.Step();
        Assert.True(parent != null);
        // Removing its only child makes the parent destroy itself, and it is gone only after the
        // second of the steps that follow.
        Object.Destroy(child);
        Engine.Step();
        Engine.Step();
        Assert.True(parent == null);
    }

    [Fact]
    public void CartoonFx_DemoCameraOrbitsItsCentre()
    {
        Transform centre = new GameObject("Centre").transform;
        // The camera starts 10 units out on +x around a centre at the origin.
        Engine.Build(() => Go("Camera", new Vector3(10f, 0f, 0f)).AddComponent<CFX_Demo_RotateCamera>().rotationCenter = centre);
        Transform cam = GameObject.Find("Camera").transform;
        // Three seconds bring it to (0, 0, -10), a quarter turn about +Y, so the orbit runs at 30
        // degrees per second.
        Engine.Run(3f);
        Near(new Vector3(0f, 0f, -10f), cam.position, 0.01f);
    }

    [Fact]
    public void CartoonFx_TranslateFliesAlongARandomHeadingOnTheChosenAxis()
    {
        CFX3_Demo_Translate fx = new GameObject("Shot").AddComponent<CFX3_Demo_Translate>();
        // Limiting the random heading to the Y axis keeps the X and Z angles at zero.
        fx.rotation = Vector3.up;
        Engine.Run(1f);
        Assert.Equal(0f, fx.transform.eulerAngles.x, 3);
        Assert.Equal(0f, fx.transform.eulerAngles.z, 3);
        // After one second it has flown 30 units along whatever forward it picked.
        Near(fx.transform.forward * 30f, fx.transform.position, 0.01f);
    }

    [Fact]
    public void ActRotatorExample_TurnsSpeedDegreesPerSecond()
    {
        var rotator = new GameObject("Rotator").AddComponent<CodeStage.AntiCheat.Examples.ActRotatorExample>();
        Engine.Run(2f);
        // Two seconds at the default speed give a Y angle of 10 degrees, that is 5 degrees per
        // second.
        Assert.Equal(10f, rotator.transform.eulerAngles.y, 2);
    }

    [Fact]
    public void BleachBypass_SetsTheAmountOnlyWhenAboveZero()
    {
        BleachBypass fx = new GameObject("Camera").AddComponent<BleachBypass>();
        // OnRenderImage and the Material property are non-public, so the test reaches them by
        // reflection and renders with a null source and destination.
        MethodInfo render = typeof(BleachBypass).GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.NonPublic);
        var material = (Material)typeof(BaseEffect).GetProperty("Material", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(fx);
        fx.Amount = 0.5f;
        render.Invoke(fx, new object[] { null, null });
        Assert.Equal(0.5f, material.GetFloat("_Amount"));
        // An Amount of 0 leaves _Amount at the 0.5 written before, because the render only writes
        // it above zero.
        fx.Amount = 0f;
        render.Invoke(fx, new object[] { null, null });
        Assert.Equal(0.5f, material.GetFloat("_Amount"));
    }

    [Fact]
    public void CLib_FracAndApproximately()
    {
        // Frac keeps a value in [0, 1): -1.25 minus its floor, -2, gives 0.75.
        Assert.Equal(0.75f, CLib.Frac(-1.25f));
        Assert.Equal(0.5f, CLib.Frac(2.5f));
        Assert.True(CLib.Approximately(1f, 1.00005f));
        // A difference equal to the tolerance, 0.5 here, does not count as approximately equal.
        Assert.False(CLib.Approximately(0f, 0.5f, 0.5f));
    }

    [Fact]
    public void RewindPreviewerUIHelper_ScalesTheDelayOfThePreviewersFoundAtStart()
    {
        RewindPreviewer first = new GameObject("A").AddComponent<RewindPreviewer>();
        RewindPreviewerUIHelper helper = new GameObject("UI").AddComponent<RewindPreviewerUIHelper>();
        // The helper collects previewers on its first step, so B, made after that, is not among
        // them and keeps a delay of 0.
        Engine.Step();
        RewindPreviewer late = new GameObject("B").AddComponent<RewindPreviewer>();
        helper.UpdatePreviewers(0.5f);
        Assert.Equal(2.5f, first.timeDelay);
        Assert.Equal(0f, late.timeDelay);
    }

    class SignalCounter : MonoBehaviour
    {
        /// <summary>
        /// Goes up once for each OnSignal call the sender delivers to this object.
        /// </summary>
        public int count;

        void OnSignal()
        {
            count++;
        }
    }

    [Fact]
    public void SignalSender_SendsAfterTheDelayAndOnlyOnceWhenAsked()
    {
        SignalCounter door = new GameObject("Door").AddComponent<SignalCounter>();
        SignalCounter lever = new GameObject("Lever").AddComponent<SignalCounter>();
        var signal = new SignalSender { onlyOnce = true, receivers = new[] { new ReceiverItem { receiver = door.gameObject, delay = 1f } } };
        // The second send is dropped by onlyOnce, even though the first is still waiting out its 1
        // s delay.
        signal.SendSignals(lever);
        signal.SendSignals(lever);
        // At 0.5 s the delay has not run out, and by 1.5 s the single delivery has arrived.
        Engine.Run(0.5f);
        Assert.Equal(0, door.count);
        Engine.Run(1f);
        Assert.Equal(1, door.count);
        // With onlyOnce cleared the sender sends again, and 1.5 s later the count is 2.
        signal.onlyOnce = false;
        signal.SendSignals(lever);
        Engine.Run(1.5f);
        Assert.Equal(2, door.count);
    }

    [Fact]
    public void DrawArea3D_MapsCanvasPointsIntoTheAreaThroughItsMatrix()
    {
        var area = new DrawArea3D(new Vector3(2f, 0f, 0f), new Vector3(6f, 1f, 0f), Matrix4x4.TRS(new Vector3(10f, 0f, 0f), Quaternion.identity, Vector3.one));
        area.canvasMax = new Vector3(100f, 100f, 0f);
        // Canvas point (50, 50) is half of canvasMax on both axes, so it maps to the middle of (2,
        // 0, 0)..(6, 1, 0), which is (4, 0.5, 0). The matrix then shifts it 10 along x to (14,
        // 0.5, 0).
        Near(new Vector3(14f, 0.5f, 0f), area.Point(new Vector3(50f, 50f, 0f)));
    }
}
