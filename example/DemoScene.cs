/*
 * Builds the demo scene in code. Each Place call makes a named GameObject at a position, and its
 * constructor adds it to FrameLoop.scene; components are then added and linked through fields and
 * event listeners. The order of Place calls is the scene order, and FrameLoop runs Start and each
 * step in that order. FrameLoop.Reset comes first, so a new DemoScene replaces the old scene and
 * input instead of adding to them.
 */
using UnityEngine;

/// <summary>
/// The demo scene laid out as its scene file would: the objects, their components, and the
/// references and control events set in the Inspector.
/// </summary>
public class DemoScene {
    /// <summary>
    /// Public handles to the main components; the host's commands reach the same objects by name
    /// through FrameLoop.scene.
    /// </summary>
    public readonly CameraOrbitController mainCamera;
    public readonly CarController car;
    public readonly TransmissionController transmission;
    public readonly MeterUnity speedometer;
    public readonly MeterUnity rpmmeter;
    public readonly JoystickUnity steeringWheel;
    public readonly ManualGearboxUnity gearbox;
    public readonly PedalUnity pedalAccelerate;
    public readonly PedalUnity pedalBrake;
    public readonly CharController character;
    public readonly InvEquipment equipment;
    public readonly InvDatabase database;
    public readonly DemoSwitcherUnity switcher;

    public DemoScene() {
        FrameLoop.Reset();
        // First in the scene, so its Start reads its angle before the switcher sets one.
        mainCamera = Place("camera", 0, 0, 0).AddComponent<CameraOrbitController>();

        GameObject carObject = Place("car", 0, 0.5f, 0);
        carObject.AddComponent<Rigidbody>();
        // Added before CarController, so on this object the transmission's Start and each step run
        // ahead of the car's, because scripts run in component order.
        transmission = carObject.AddComponent<TransmissionController>();
        // The wheel colliders are separate scene objects at height 0.3: left at x -0.7, right at
        // 0.7, front at z 1.2 and rear at -1.2.
        transmission.WheelColFront = new[] { Wheel("colliderFL", -0.7f, 1.2f), Wheel("colliderFR", 0.7f, 1.2f) };
        transmission.WheelColRear = new[] { Wheel("colliderRL", -0.7f, -1.2f), Wheel("colliderRR", 0.7f, -1.2f) };
        transmission.wheelsFront = new[] { Place("wheelFL", -0.7f, 0.3f, 1.2f).transform, Place("wheelFR", 0.7f, 0.3f, 1.2f).transform };
        transmission.wheelsRear = new[] { Place("wheelRL", -0.7f, 0.3f, -1.2f).transform, Place("wheelRR", 0.7f, 0.3f, -1.2f).transform };
        transmission.centerOfMass = Place("centerOfMass", 0, 0.3f, 0).transform;
        car = carObject.AddComponent<CarController>();
        // R, N, then gears 1 to 5.
        car.multGear = new float[] { -20, 0, 20, 14, 10, 7, 5 };
        speedometer = Meter("speedometer", 240);
        rpmmeter = Meter("rpmmeter", 8000);
        // The car is given the meters' GameObjects, not their MeterUnity components.
        car.speedometer = speedometer.gameObject;
        car.rpmmeter = rpmmeter.gameObject;

        // The car's controls, at screen positions.
        steeringWheel = Place("steeringWheel", 200, 150, 0).AddComponent<JoystickUnity>();
        // JoystickUnity.Update invokes this event every frame with the current steer value. The
        // event already exists when the component is created, so the SendMessage fallback in
        // Update is not taken.
        steeringWheel.OnSteeringWheelPress.AddListener(car.OnSteeringWheel);
        // The lever stands at (800, 100), the same point as gearN. R, 1, 3 and 5 lie on the row y
        // 160 and 2 and 4 on the row y 40, in columns 40 apart from x 740.
        GameObject lever = Place("gearbox", 800, 100, 0);
        lever.AddComponent<Animator>();
        gearbox = lever.AddComponent<ManualGearboxUnity>();
        gearbox.gearR = Place("gearR", 740, 160, 0).transform;
        gearbox.gearN = Place("gearN", 800, 100, 0).transform;
        gearbox.gear1 = Place("gear1", 780, 160, 0).transform;
        gearbox.gear2 = Place("gear2", 780, 40, 0).transform;
        gearbox.gear3 = Place("gear3", 820, 160, 0).transform;
        gearbox.gear4 = Place("gear4", 820, 40, 0).transform;
        gearbox.gear5 = Place("gear5", 860, 160, 0).transform;
        gearbox.OnGearboxPress.AddListener(car.OnGearbox);
        // Both pedals read the Vertical axis, which Pedal sets below; accelerate has
        // isAxisPositive true and brake false.
        pedalAccelerate = Pedal("accelerate", 1100, true);
        pedalAccelerate.OnPedalPress.AddListener(car.OnAccelerate);
        pedalBrake = Pedal("brake", 1000, false);
        pedalBrake.OnPedalPress.AddListener(car.OnBrake);

        GameObject characterObject = Place("character", 10, 0, 0);
        characterObject.AddComponent<CharacterController>();
        character = characterObject.AddComponent<CharController>();
        character.gun = Place("gun", 10, 1.2f, 0.4f).transform;
        GameObject shell = Place("shell", 0, 0, 0);
        shell.AddComponent<Collider>();
        shell.AddComponent<Rigidbody>();
        shell.AddComponent<Shell>();
        // A prefab is an asset, not an object of the scene.
        FrameLoop.scene.Remove(shell);
        // Object.Instantiate copies the shell's components onto a new scene object named
        // shell(Clone). Each copy's started flag is cleared, so its Start runs at the beginning of
        // the next frame.
        character.shellPrefab = shell;
        database = Place("database", 0, 0, 0).AddComponent<InvDatabase>();
        database.items.Add(new InvBaseItem { id = 1, name = "Sword", slot = InvBaseItem.Slot.Weapon, maxItemLevel = 10 });
        database.items.Add(new InvBaseItem { id = 2, name = "Shield", slot = InvBaseItem.Slot.Shield, maxItemLevel = 10 });
        // Sword and Shield keep minItemLevel's default of 1, so their range is 1 to 10; Helmet
        // spans 5 to 20 and Axe 3 to 30.
        database.items.Add(new InvBaseItem { id = 3, name = "Helmet", slot = InvBaseItem.Slot.Head, minItemLevel = 5, maxItemLevel = 20 });
        database.items.Add(new InvBaseItem { id = 4, name = "Axe", slot = InvBaseItem.Slot.Weapon, minItemLevel = 3, maxItemLevel = 30 });
        equipment = characterObject.AddComponent<InvEquipment>();
        // Item 99 is not in the database.
        characterObject.AddComponent<EquipItems>().itemIDs = new[] { 1, 3, 99 };
        // EquipRandomItem is given the InvEquipment on the same object.
        characterObject.AddComponent<EquipRandomItem>().equipment = equipment;

        GameObject tank = Place("tank", -10, 0, 0);
        tank.AddComponent<Rigidbody>();

        // Placed last, so in the first frame the switcher's Start runs after every other script's.
        switcher = Place("switcher", 0, 0, 0).AddComponent<DemoSwitcherUnity>();
        switcher.mainCamera = mainCamera;
        switcher.character = characterObject.transform;
        switcher.car = carObject.transform;
        switcher.tank = tank.transform;
        switcher.panelCharacter = Place("panelCharacter", 0, 0, 0);
        switcher.panelCar = Place("panelCar", 0, 0, 0);
        switcher.panelTank = Place("panelTank", 0, 0, 0);
        switcher.steeringWheel = steeringWheel;
        switcher.manualGearbox = gearbox;
        switcher.pedalAccelerate = pedalAccelerate;
        switcher.pedalBrake = pedalBrake;
        switcher.nextSceneName = "DemoLevel2";
    }

    /// <summary>
    /// The new GameObject adds itself to FrameLoop.scene and gets a Transform as its first
    /// component, so every placed object takes part in frames.
    /// </summary>
    private static GameObject Place(string name, float x, float y, float z) {
        GameObject placed = new GameObject(name);
        placed.transform.position = new Vector3(x, y, z);
        return placed;
    }

    private static WheelCollider Wheel(string name, float x, float z) {
        return Place(name, x, 0.3f, z).AddComponent<WheelCollider>();
    }

    // The needle starts at the dial's angleZMin, 0.
    private static MeterUnity Meter(string name, float valueMax) {
        MeterUnity meter = Place(name, 0, 0, 0).AddComponent<MeterUnity>();
        meter.arrow = Place(name + "Needle", 0, 0, 0).transform;
        meter.valueMax = valueMax;
        return meter;
    }

    private static PedalUnity Pedal(string name, float x, bool isAxisPositive) {
        GameObject pedal = Place(name, x, 100, 0);
        pedal.AddComponent<Animator>();
        PedalUnity unit = pedal.AddComponent<PedalUnity>();
        unit.axisPress = "Vertical";
        unit.isAxisPositive = isAxisPositive;
        return unit;
    }
}
