/*
 * Pushes the demo's parts to their limits and branches: camera clamps, throttle and brake
 * precedence, steering by press position, and gear changes that only go to neighbours after a
 * delay. It also covers dial clamping and smoothing, keyboard pedals, and the equipment scripts
 * when parts are missing or empty. It uses the SceneTest helpers, so each test has its own scene
 * and counts time in frames of 1/60 s.
 */
using UnityEngine;
using Xunit;

// The rules, branches and limits that the demo rests on.
public class RuleTests : SceneTest {
    [Fact]
    public void CameraHoldsPitchAndDistanceWithinLimits() {
        Frames(1);
        // Huge drags and zooms leave only the clamps to decide the result: pitch stops at 45 and 5
        // degrees, distance at distanceMin and distanceMax.
        scene.mainCamera.OnRotate(new Vector2(0, 1000));
        scene.mainCamera.Zoom(-100000);
        Frames(1);
        Assert.Equal(45, scene.mainCamera.transform.rotation.eulerAngles.x, 2);
        Assert.Equal(scene.mainCamera.distanceMin, scene.mainCamera.distance);
        scene.mainCamera.OnRotate(new Vector2(0, -1000));
        scene.mainCamera.Zoom(100000);
        Frames(1);
        Assert.Equal(5, scene.mainCamera.transform.rotation.eulerAngles.x, 2);
        Assert.Equal(scene.mainCamera.distanceMax, scene.mainCamera.distance);
    }

    [Fact]
    public void CarThrottleAndBrakeRules() {
        Frames(1);
        scene.car.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 10);
        // A drive with throttle 1 comes first, so the checks below show what the wheels do once
        // input stops.
        scene.transmission.Move(0, 1, 0);
        Frames(2);
        // No input after a drive: the rear wheels hold full brake, and no wheel is driven.
        Assert.All(scene.transmission.WheelColRear, wheel => Assert.Equal(scene.transmission.maxBrake, wheel.brakeTorque));
        Assert.All(Wheels(), wheel => Assert.Equal(0, wheel.motorTorque));
        // Released throttle falls back to accelerateMin.
        scene.pedalAccelerate.OnPointerDown(At(1100, 100));
        // 150 held frames lift the private accelerate value above accelerateMin, and 120 frames
        // after release bring it back to exactly accelerateMin.
        Frames(150);
        Assert.True(Field<float>(scene.car, "accelerate") > scene.car.accelerateMin);
        scene.pedalAccelerate.OnPointerUp(At(1100, 100));
        Frames(120);
        Assert.Equal(scene.car.accelerateMin, Field<float>(scene.car, "accelerate"));
        // Braking zeroes throttle.
        scene.car.OnBrake(1);
        Assert.Equal(0, Field<float>(scene.car, "accelerate"));
        // Brake wins over throttle, on every wheel.
        Frames(1);
        scene.transmission.Move(0, 1, 0.5f);
        Frames(1);
        Assert.All(Wheels(), wheel => Assert.Equal(0.5f * scene.transmission.maxBrake, wheel.brakeTorque));
    }

    [Fact]
    public void SteeringWheelPressSteersByItsSideAndReleaseStraightens() {
        Frames(1);
        // The wheel's centre is at x 200, and 100 to a side is full lock.
        scene.steeringWheel.OnPointerDown(At(250, 150));
        Frames(3);
        Assert.Equal(15, scene.transmission.WheelColFront[0].steerAngle, 3);
        scene.steeringWheel.OnPointerDown(At(-500, 150));
        Frames(3);
        Assert.Equal(-30, scene.transmission.WheelColFront[0].steerAngle, 3);
        scene.steeringWheel.OnPointerUp(At(-500, 150));
        Frames(3);
        // Release must bring the wheels back to straight within three frames.
        Assert.Equal(0, scene.transmission.WheelColFront[0].steerAngle);
    }

    [Fact]
    public void GearLeverTakesNeighbouringGearsOneDelayApart() {
        Frames(31);
        // From the starting gear, 3 is not a neighbour and is refused, while 1 is taken.
        Assert.False(scene.gearbox.SetGear(3));
        Assert.True(scene.gearbox.SetGear(1));
        Frames(1);
        Assert.Equal(1, scene.gearbox.GetGear());
        // The next change waits: still 1 after 29 frames, 2 after 31, so the delay lies between
        // those counts.
        scene.gearbox.SetGear(2);
        Frames(29);
        Assert.Equal(1, scene.gearbox.GetGear());
        Frames(2);
        Assert.Equal(2, scene.gearbox.GetGear());
        // A tap on slot 4 while in 2 picks the nearest neighbour, N.
        scene.gearbox.OnPointerDown(At(820, 40));
        Frames(31);
        Assert.Equal(0, scene.gearbox.GetGear());
    }

    [Fact]
    public void DialTurnsSmoothlyAndStopsAtItsEnds() {
        Frames(1);
        // The car is switched off before the dial is set by hand below.
        scene.car.gameObject.SetActive(false);
        MeterUnity dial = scene.speedometer;
        // 1000 is above the 240 top of the scale and is held at 240.
        dial.SetValue(1000);
        Frames(1);
        // Full scale takes smoothReverseTime, 0.3 s.
        Assert.Equal(240 / 18f, dial.GetValue(), 3);
        Frames(30);
        Assert.Equal(240, dial.GetValue());
        Assert.Equal(180, dial.arrow.rotation.eulerAngles.z, 2);
        // -50 is below the scale and stops at 0.
        dial.SetValue(-50);
        Frames(30);
        Assert.Equal(0, dial.GetValue());
        // A needle at zero may read as 0 or 360 degrees, so both ends are accepted.
        float z = dial.arrow.rotation.eulerAngles.z;
        Assert.True(z < 0.01f || z > 359.99f, "needle at " + z);
    }

    [Fact]
    public void PedalFollowsItsKeyboardAxisDirection() {
        Frames(1);
        scene.switcher.OnCheckboxCarKeyboardControl(true);
        // -1 marks no report yet; accelerate still at -1 afterwards shows that pedal raised no
        // event for a negative Vertical axis.
        float brake = -1, accelerate = -1;
        scene.pedalBrake.OnPedalPress.AddListener(value => brake = value);
        scene.pedalAccelerate.OnPedalPress.AddListener(value => accelerate = value);
        Input.SetAxis("Vertical", -1);
        Frames(1);
        // From the keyboard the brake jumps straight to 1 and back to 0, with no easing over
        // frames as with a pointer press.
        Assert.Equal(1, brake);
        Assert.Equal(-1, accelerate);
        Assert.True(scene.pedalBrake.GetComponent<Animator>().GetBool("Push"));
        Input.SetAxis("Vertical", 0);
        Frames(1);
        Assert.Equal(0, brake);
        Assert.False(scene.pedalBrake.GetComponent<Animator>().GetBool("Push"));
    }

    [Fact]
    public void EquipItemsAddsEquipmentWhenMissing() {
        // The InvEquipment component is destroyed before the first frame, so equipping must add a
        // new one to the character and still equip two items.
        Object.Destroy(scene.equipment);
        Frames(1);
        Assert.Equal(2, scene.character.GetComponent<InvEquipment>().equippedItems.Count);
    }

    [Fact]
    public void ClickDoesNothingWithNoEquipmentOrAnEmptyDatabase() {
        Frames(1);
        scene.equipment.equippedItems.Clear();
        // Both clicks must return without equipping anything, first with no equipment set and then
        // with an empty database.
        scene.character.GetComponent<EquipRandomItem>().equipment = null;
        scene.character.gameObject.SendMessage("OnClick");
        scene.character.GetComponent<EquipRandomItem>().equipment = scene.equipment;
        scene.database.items.Clear();
        scene.character.gameObject.SendMessage("OnClick");
        Assert.Empty(scene.equipment.equippedItems);
    }
}
