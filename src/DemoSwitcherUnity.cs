/*
 * Switches the demo between a character, a car and a tank. Each OnClick method puts the chosen
 * object back where Start found it and points the shared orbit camera at it with its own height,
 * distance and pitch. It also shows only that object's control panel. Start records every start
 * pose before calling OnClickCar, which makes the car the first active demo.
 * OnCheckboxCarKeyboardControl turns keyboard input on or off for all four car controls together.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DemoSwitcherUnity : MonoBehaviour {
    public CameraOrbitController mainCamera;
    public Transform character;
    public Transform car;
    public Transform tank;
    public GameObject panelCharacter;
    public GameObject panelCar;
    public GameObject panelTank;
    public JoystickUnity steeringWheel;
    public ManualGearboxUnity manualGearbox;
    public PedalUnity pedalAccelerate;
    public PedalUnity pedalBrake;
    public string nextSceneName = string.Empty;
    private Vector3 startPosCharacter;
    private Quaternion startRotCharacter;
    private Vector3 startPosCar;
    private Quaternion startRotCar;
    private Vector3 startPosTank;
    private Quaternion startRotTank;

    void Start () {
        startPosCharacter = character.position;
        startRotCharacter = character.rotation;
        startPosCar = car.position;
        startRotCar = car.rotation;
        startPosTank = tank.position;
        startRotTank = tank.rotation;
        panelCharacter.SetActive(false);
        panelTank.SetActive(false);
        panelCar.SetActive(true);
        OnClickCar();
    }

    public void OnClickCharacter() {
        mainCamera.target = null;        
        character.position = startPosCharacter;
        character.rotation = startRotCharacter;
        mainCamera.target = character;
        mainCamera.offsetY = 5.0f;
        // 25 equals the camera's default distanceMax, so the character view starts fully zoomed
        // out.
        mainCamera.distance = 25.0f;
        // SetAngle skips the camera's pitch clamp. The pitches used here, 45 and 15, fall within
        // its default 5 to 45 range.
        mainCamera.SetAngle(new Vector3(45, 0.0f, 0.0f));
        panelCharacter.SetActive(true);
        panelCar.SetActive(false);
        panelTank.SetActive(false);
    }

    public void OnClickCar() {        
        mainCamera.target = null;
        Rigidbody rgd = car.GetComponent<Rigidbody>();
        // The car is reset through its rigidbody's MovePosition and MoveRotation rather than by
        // writing its transform.
        rgd.MovePosition(startPosCar);
        rgd.MoveRotation(startRotCar);
        mainCamera.target = car;
        mainCamera.offsetY = 0;
        mainCamera.distance = 3.0f;
        mainCamera.SetAngle(new Vector3(15, 0.0f, 0.0f));
        panelCharacter.SetActive(false);
        panelCar.SetActive(true);
        panelTank.SetActive(false);
    }

    public void OnClickTank() {
        mainCamera.target = null;
        Rigidbody rgdT = tank.GetComponent<Rigidbody>();
        // The tank's transform is written directly, so its rigidbody sleeps during the move and
        // wakes afterwards.
        rgdT.Sleep();
        tank.position = startPosTank;
        tank.rotation = startRotTank;
        rgdT.WakeUp();
        mainCamera.target = tank;   
        mainCamera.offsetY = 2.0f;
        mainCamera.distance = 7.0f;
        mainCamera.SetAngle(new Vector3(15, 0.0f, 0.0f));
        panelCharacter.SetActive(false);
        panelCar.SetActive(false);
        panelTank.SetActive(true);
    }

    public void OnClickNextScene() {
        Application.LoadLevel(nextSceneName);
    }

    public void OnCheckboxCarKeyboardControl(bool value) {
        steeringWheel.isKeyboardForSteeringWheel = value;
        manualGearbox.isKeyboard = value;
        pedalAccelerate.isKeyboard = value;
        pedalBrake.isKeyboard = value;
    }
}
