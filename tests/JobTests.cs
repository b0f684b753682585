/*
 * Drives the demo scene frame by frame and checks what a player sees. It checks which view and
 * panel are active, and how the camera, pedals, gear lever, dials and steering reach the car's
 * wheels. It also checks how the character walks, jumps, shoots and equips items. SceneTest gives
 * each test its own DemoScene, plus helpers that step FrameLoop at 60 frames a second, find
 * objects by name and read private fields. Every test steps at least one frame before it acts or
 * checks anything.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The engine stand-in keeps one scene, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The demo scene as the example lays it out, run by the frame loop.
public abstract class SceneTest {
    /// <summary>
    /// xUnit builds a new class instance for each test, so this initializer gives every test a
    /// freshly built scene.
    /// </summary>
    protected readonly DemoScene scene = new DemoScene();

    /// <summary>
    /// Each frame advances time by 1/60 s, so 60 frames are one second of game time, and every
    /// timing below is counted in these frames.
    /// </summary>
    protected static void Frames(int count) {
        for (int i = 0; i < count; i++) FrameLoop.Frame(1f / 60);
    }

    /// <summary>
    /// Returns the first scene object with exactly that name, or null when none matches, which the
    /// shell test relies on.
    /// </summary>
    protected static GameObject Find(string name) {
        return FrameLoop.scene.Find(go => go.name == name);
    }

    /// <summary>
    /// Reads a private instance field by reflection; a misspelt name makes GetField return null,
    /// and the cast call then throws, failing the test.
    /// </summary>
    protected static T Field<T>(object target, string name) {
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    /// <summary>
    /// Only the screen position is set; the pedals, wheel and lever under test are told apart by
    /// these coordinates.
    /// </summary>
    protected static PointerEventData At(float x, float y) {
        return new PointerEventData { position = new Vector2(x, y) };
    }

    /// <summary>
    /// Compares by distance with a 0.001 tolerance, so float rounding in transforms does not fail a
    /// check.
    /// </summary>
    protected static void Near(Vector3 expected, Vector3 actual) {
        Assert.True(Vector3.Distance(expected, actual) < 0.001f, expected + " != " + actual);
    }

    /// <summary>
    /// Front wheels come first, then rear ones, as one array for checks that must hold on every
    /// wheel.
    /// </summary>
    protected WheelCollider[] Wheels() {
        return scene.transmission.WheelColFront.Concat(scene.transmission.WheelColRear).ToArray();
    }
}

// One test for each thing the demo does.
public class JobTests : SceneTest {
    [Fact]
    public void OpensOnTheCar() {
        Frames(1);
        Assert.True(scene.switcher.panelCar.activeSelf);
        Assert.False(scene.switcher.panelCharacter.activeSelf || scene.switcher.panelTank.activeSelf);
        // At start the car is the camera target with distance 3, no height offset and a 15 degree
        // pitch, the same as the car row of SwitchesView.
        Assert.Same(scene.car.transform, scene.mainCamera.target);
        Assert.Equal(3, scene.mainCamera.distance);
        Assert.Equal(0, scene.mainCamera.offsetY);
        Assert.Equal(15, scene.mainCamera.transform.rotation.eulerAngles.x, 2);
    }

    [Theory]
    [InlineData("OnClickCharacter", "character", 25, 5, 45, "panelCharacter")]
    [InlineData("OnClickCar", "car", 3, 0, 15, "panelCar")]
    [InlineData("OnClickTank", "tank", 7, 2, 15, "panelTank")]
    public void SwitchesView(string click, string name, float distance, float offsetY, float pitch, string panel) {
        Frames(1);
        Transform target = Find(name).transform;
        Vector3 spawn = target.position;
        // The target is moved away and turned first, so the checks below prove that the click puts
        // it back at its spawn point facing yaw 0.
        target.position = new Vector3(50, 0, 50);
        target.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
        // SendMessage calls the handler named in the data row, as a UI button would.
        scene.switcher.gameObject.SendMessage(click);
        Frames(1);
        Near(spawn, target.position);
        Assert.Equal(0, target.rotation.eulerAngles.y, 2);
        Assert.Same(target, scene.mainCamera.target);
        Assert.Equal(distance, scene.mainCamera.distance);
        Assert.Equal(offsetY, scene.mainCamera.offsetY);
        Assert.Equal(pitch, scene.mainCamera.transform.rotation.eulerAngles.x, 2);
        // Exactly one panel may be active: the one named in the row.
        foreach (string each in new[] { "panelCharacter", "panelCar", "panelTank" }) {
            Assert.Equal(each == panel, Find(each).activeSelf);
        }
    }

    [Fact]
    public void AsksForTheNextScene() {
        Frames(1);
        scene.switcher.OnClickNextScene();
        // The level name has changed within the call itself, with no frame stepped.
        Assert.Equal("DemoLevel2", Application.loadedLevelName);
    }

    [Fact]
    public void CheckboxSwitchesKeyboardOnEveryCarControl() {
        Frames(1);
        // Both states are checked, so the checkbox must set every control to its value rather than
        // toggle it.
        scene.switcher.OnCheckboxCarKeyboardControl(false);
        Assert.False(scene.steeringWheel.isKeyboardForSteeringWheel || scene.gearbox.isKeyboard
            || scene.pedalAccelerate.isKeyboard || scene.pedalBrake.isKeyboard);
        scene.switcher.OnCheckboxCarKeyboardControl(true);
        Assert.True(scene.steeringWheel.isKeyboardForSteeringWheel && scene.gearbox.isKeyboard
            && scene.pedalAccelerate.isKeyboard && scene.pedalBrake.isKeyboard);
    }

    [Fact]
    public void CameraOrbitsBehindItsTarget() {
        Frames(1);
        scene.car.transform.position = new Vector3(4, 0.5f, 2);
        Frames(1);
        // Example: pitch 15 and distance 3 put the camera 3·sin15 ≈ 0.776 above and 3·cos15 ≈
        // 2.898 behind the target, at about (4, 1.276, -0.898).
        float pitch = 15 * (float)Math.PI / 180;
        Near(new Vector3(4, 0.5f + 3 * (float)Math.Sin(pitch), 2 - 3 * (float)Math.Cos(pitch)), scene.mainCamera.transform.position);
        // A drag of 60 for one frame turns the yaw by 25 degrees; a zoom of 60 adds one unit.
        scene.mainCamera.OnRotate(new Vector2(60, 0));
        scene.mainCamera.Zoom(60);
        Frames(1);
        Assert.Equal(25, scene.mainCamera.transform.rotation.eulerAngles.y, 2);
        Assert.Equal(4, scene.mainCamera.distance, 3);
    }

    [Fact]
    public void PedalsDriveAndBrakeTheWheels() {
        Frames(1);
        // Pressing R and waiting 40 frames engages first gear, as GearLeverEngagesAndReachesTheCar
        // checks, so the throttle has a gear to drive through.
        Input.PressKey(KeyCode.R);
        Frames(40);
        // x 1100 is on the accelerator; the brake pedal is pressed further left, at x 1000.
        scene.pedalAccelerate.OnPointerDown(At(1100, 100));
        Frames(30);
        // At rest the drive is finite.
        Assert.All(Wheels(), wheel => Assert.True(float.IsFinite(wheel.motorTorque) && wheel.motorTorque > 0));
        // A forward speed of 10 is set by hand, so the drive is also checked while the car moves.
        scene.car.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 10);
        Frames(30);
        Assert.All(Wheels(), wheel => Assert.True(wheel.motorTorque > 0 && wheel.brakeTorque == 0));
        scene.pedalAccelerate.OnPointerUp(At(1100, 100));
        scene.pedalBrake.OnPointerDown(At(1000, 100));
        Frames(30);
        Assert.All(Wheels(), wheel => Assert.True(wheel.brakeTorque > 0));
        // Moving a wheel collider must carry its visible wheel along within one frame.
        scene.transmission.WheelColFront[0].transform.position = new Vector3(1, 2, 3);
        Frames(1);
        Near(new Vector3(1, 2, 3), scene.transmission.wheelsFront[0].position);
    }

    [Fact]
    public void KeyboardSteersTheFrontWheels() {
        Frames(1);
        scene.switcher.OnCheckboxCarKeyboardControl(true);
        // Full left input gives -30, the same full steering lock seen in RuleTests.
        Input.SetAxis("Horizontal", -1);
        Frames(3);
        Assert.All(scene.transmission.WheelColFront, wheel => Assert.Equal(-30, wheel.steerAngle));
    }

    [Fact]
    public void GearLeverEngagesAndReachesTheCar() {
        Frames(1);
        Input.PressKey(KeyCode.R);
        Frames(40);
        // The gear must reach the lever, its Animator parameter and the car's private currentGear
        // alike.
        Assert.Equal(1, scene.gearbox.GetGear());
        Assert.Equal(1, scene.gearbox.GetComponent<Animator>().GetInteger("GearNumber"));
        Assert.Equal(1, Field<int>(scene.car, "currentGear"));
    }

    [Fact]
    public void DialsShowSpeedAndRevs() {
        Frames(1);
        // 10 along z is 36 km/h, the value the speedometer must settle on once the throttle is let
        // go.
        scene.car.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 10);
        scene.pedalAccelerate.OnPointerDown(At(1100, 100));
        Frames(30);
        scene.pedalAccelerate.OnPointerUp(At(1100, 100));
        Frames(40);
        Assert.Equal(36, scene.speedometer.GetValue(), 3);
        // 0..180 degrees over 0..240 km/h.
        Assert.Equal(27, scene.speedometer.arrow.rotation.eulerAngles.z, 2);
        // The rev dial reads 8000 times the car's private throttle value, and must stay above zero
        // after release.
        Assert.Equal(8000 * Field<float>(scene.car, "accelerate"), scene.rpmmeter.GetValue(), 2);
        Assert.True(scene.rpmmeter.GetValue() > 0);
    }

    [Fact]
    public void PedalReportsWhileHeldAndWhileEasingBack() {
        Frames(1);
        float amount = -1;
        // The listener stores each reported value; -1 marks that no report has come yet.
        scene.pedalBrake.OnPedalPress.AddListener(value => amount = value);
        Animator animator = scene.pedalBrake.GetComponent<Animator>();
        scene.pedalBrake.OnPointerDown(At(1000, 100));
        Frames(1);
        // The pedal moves 0.05 per frame, so a full press takes 20 frames and 30 are enough to
        // reach 1; release eases back at the same rate.
        Assert.Equal(0.05f, amount, 3);
        Assert.True(animator.GetBool("Push"));
        Frames(30);
        Assert.Equal(1, amount);
        scene.pedalBrake.OnPointerUp(At(1000, 100));
        Frames(1);
        Assert.Equal(0.95f, amount, 3);
        Assert.False(animator.GetBool("Push"));
        Frames(30);
        Assert.Equal(0, amount);
    }

    [Fact]
    public void CharacterWalksTurnsAndJumps() {
        Frames(1);
        Transform body = scene.character.transform;
        for (int i = 0; i < 60; i++) {
            // Forward and right-turn input are resent every frame for one second.
            scene.character.OnMove(new Vector2(0, 1));
            scene.character.OnRotate(new Vector2(1, 0));
            Frames(1);
        }
        Near(new Vector3(10, 0, 6), body.position);
        float yaw = body.rotation.eulerAngles.y;
        // Only a broad range is checked for the yaw reached.
        Assert.InRange(yaw, 10, 90);
        // Within the 0.5 dead zone it does not turn.
        scene.character.OnRotate(new Vector2(0.4f, -0.4f));
        Frames(1);
        Assert.Equal(yaw, body.rotation.eulerAngles.y, 3);
        Input.SetButton("Jump", true);
        Frames(1);
        // One frame of Jump already lifts the body off the ground.
        Assert.True(body.position.y > 0);
        // Gravity slows the rise over frames, so the jump goes on past one frame.
        Input.SetButton("Jump", false);
        Frames(20);
        Assert.True(body.position.y > 1);
    }

    [Fact]
    public void ShootFiresAShellAheadOfTheGunAfterTheDelay() {
        // 31 frames pass before the first shot, so the start-up delay named in the test has run
        // out.
        Frames(31);
        scene.character.Shoot();
        Frames(1);
        GameObject shell = Find("shell(Clone)");
        Transform gun = scene.character.gun;
        // The shell appears 1.8 units ahead of the gun along its forward axis, moves at 250 along
        // that axis, and never collides with the shooter.
        Near(gun.position + gun.forward * 1.8f, shell.transform.position);
        Near(gun.forward * 250, shell.GetComponent<Rigidbody>().velocity);
        Assert.True(Physics.GetIgnoreCollision(scene.character.GetComponent<Collider>(), shell.GetComponent<Collider>()));
        // A second shot waits until delayShoot has passed since the first.
        scene.character.Shoot();
        Frames(25);
        // Still one shell after 25 frames but two after 35, so delayShoot lies between those
        // times.
        Assert.Single(FrameLoop.scene, go => go.name == "shell(Clone)");
        Frames(10);
        Assert.Equal(2, FrameLoop.scene.Count(go => go.name == "shell(Clone)"));
    }

    [Fact]
    public void ShellRemovesItselfAfterItsLife() {
        Frames(31);
        scene.character.Shoot();
        // The shell is still there 116 frames after the shot and gone by 126, so its life is close
        // to two seconds at 60 frames a second.
        Frames(116);
        Assert.NotNull(Find("shell(Clone)"));
        Frames(10);
        Assert.Null(Find("shell(Clone)"));
    }

    [Fact]
    public void EquipItemsEquipsTheListAndSkipsUnknownIds() {
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        // Console output is captured only around the first frame, when the items are equipped, and
        // restored in finally so later tests write to the real console.
        Console.SetOut(log);
        try {
            Frames(1);
        } finally {
            Console.SetOut(console);
        }
        Assert.Contains("Can't resolve the item ID of 99", log.ToString());
        // Only ids 1 and 3 end up equipped, in that order, while 99 is logged and skipped; the
        // EquipItems component is gone from the character afterwards.
        Assert.Equal(new[] { 1, 3 }, scene.equipment.equippedItems.Select(item => item.baseItem.id));
        Assert.Null(scene.character.GetComponent<EquipItems>());
    }

    [Fact]
    public void ClickEquipsARandomItemOfTheFirstDatabase() {
        Frames(1);
        // The list is emptied first, so a single item after the click proves exactly one was
        // added.
        scene.equipment.equippedItems.Clear();
        scene.character.gameObject.SendMessage("OnClick");
        InvGameItem item = Assert.Single(scene.equipment.equippedItems);
        Assert.Contains(item.baseItem, scene.database.items);
        // The item's level must lie within its base item's minimum and maximum levels.
        Assert.InRange(item.itemLevel, item.baseItem.minItemLevel, item.baseItem.maxItemLevel);
    }
}
