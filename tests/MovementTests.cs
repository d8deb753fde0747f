/*
 * Tests for the movement, camera-switch, goggles, bounds and shark-proximity scripts. Each test
 * builds objects with the base class helpers, sets the script's public fields, and feeds in a
 * stick value or a key press. It then advances time with Engine.Step or Engine.Run and asserts on
 * positions, angles and which objects are active. The constructor adds the gamepad the stick tests
 * read, and some tests remove it to check a step with no device. TwoSharks, Close and Shark build
 * the scenes that the camera and proximity tests share.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering.PostProcessing;
using Xunit;

public class MovementTests : EngineTest
{
    readonly Gamepad pad;

    public MovementTests() { pad = InputSystem.AddDevice<Gamepad>(); }

    [Fact]
    public void LeftStickMovesThePlayerInvertedAtFullSpeedUnlessACanvasShows()
    {
        var player = Add<PlayerMovement>("Player");
        player.canvasToCheck = Add<Canvas>("Help", active: false);
        player.congrats = Add<Canvas>("Congrats", active: false);
        // A push of only 0.2 forward is expected to move the player five units back along z in one
        // second, so the speed is a fixed 5 a second and the stick's y is inverted rather than
        // scaled.
        pad.leftStick.Set(new Vector2(0, 0.2f));
        Engine.Run(1f);
        Assert.Equal(new Vector3(0, 0, -5), player.transform.position);
        foreach (var canvas in new[] { player.canvasToCheck, player.congrats })
        {
            canvas.gameObject.SetActive(true);
            Engine.Run(1f);
            Assert.Equal(new Vector3(0, 0, -5), player.transform.position);
            canvas.gameObject.SetActive(false);
        }
        // With the gamepad removed, the next step must neither move the player nor fail.
        InputSystem.RemoveDevice(pad);
        Engine.Step();
        Assert.Equal(new Vector3(0, 0, -5), player.transform.position);
    }

    [Fact]
    public void RightStickYawsPlayerAndRadarAndPitchesThePlayerUnlessTheCanvasShows()
    {
        var player = Add<PlayerRotation>("Player");
        player.rotationSpeed = 90;
        player.canvasToCheck = Add<Canvas>("Help", active: false);
        player.cameraRadar = Obj("Radar camera");
        // At rotationSpeed 90, one second of full right stick gives 90 degrees of yaw and half a
        // second of full up stick gives 45 degrees of pitch, hence (45, 90, 0); the radar camera
        // takes the yaw only.
        pad.rightStick.Set(new Vector2(1, 0));
        Engine.Run(1f);
        pad.rightStick.Set(new Vector2(0, 1));
        Engine.Run(0.5f);
        Near(new Vector3(45, 90, 0), player.transform.eulerAngles);
        Near(new Vector3(0, 90, 0), player.cameraRadar.transform.eulerAngles);
        player.canvasToCheck.gameObject.SetActive(true);
        Engine.Run(1f);
        Near(new Vector3(45, 90, 0), player.transform.eulerAngles);
        player.canvasToCheck.gameObject.SetActive(false);
        InputSystem.RemoveDevice(pad);
        Engine.Step();
        Near(new Vector3(45, 90, 0), player.transform.eulerAngles);
    }

    [Fact]
    public void FirstGamepadMovesTheDiverFiveUnitsASecondPerDirection()
    {
        // No field points at this object, so only its name ties it to the controller script.
        var diver = Obj("Diver-Player");
        Add<PS3Controller>("Controller");
        pad.leftStick.Set(new Vector2(1, 1));
        Engine.Run(1f);
        Assert.Equal(new Vector3(5, 5, 0), diver.transform.position);
        // -0.4 on y does not reach the 0.5 point at which a stick direction counts as pressed, so
        // only x moves: 5 - 5 = 0, while y stays at 5.
        pad.leftStick.Set(new Vector2(-1, -0.4f));
        Engine.Run(1f);
        Assert.Equal(new Vector3(0, 5, 0), diver.transform.position);
    }

    [Fact]
    public void KeypadFiveTogglesGogglesAndLensDistortionUnlessTheHelperShows()
    {
        var goggles = Add<ActivateGoggles>("Goggles");
        goggles.objectToToggle = Obj("Mask", active: false);
        goggles.helper = Add<Canvas>("Helper", active: false);
        var volume = Add<PostProcessVolume>("PostFX");
        var lens = volume.profile.AddSettings<LensDistortion>();
        // The effect starts off, so the first press is expected to turn both the mask and the
        // distortion on and the second press to turn both off.
        lens.enabled.value = false;
        goggles.postFXObject = volume.gameObject;
        foreach (bool on in new[] { true, false })
        {
            Engine.Press(KeyCode.Keypad5);
            Engine.Step();
            Assert.Equal(on, goggles.objectToToggle.activeSelf);
            Assert.Equal(on, lens.enabled.value);
        }
        goggles.helper.gameObject.SetActive(true);
        Engine.Press(KeyCode.Keypad5);
        Engine.Step();
        Assert.False(goggles.objectToToggle.activeSelf);
        Assert.False(lens.enabled.value);
    }

    [Fact]
    public void TouchingTheBoundsWarnsForSixSecondsAndTurnsTowardTheStart()
    {
        var player = Add<BordersCollision>("Player");
        player.gameObject.AddComponent<Collider>();
        player.gameObject.AddComponent<Rigidbody>();
        player.rotationSpeed = 5;
        player.canvas = Obj("Warning", active: false);
        var bounds = Obj("Border", tag: "Bounds").AddComponent<Collider>();
        bounds.isTrigger = true;
        bounds.transform.position = new Vector3(20, 0, 20);
        // The player is still at the origin on this first step; from the bounds at (20, 0, 20),
        // the way back to it is (-1, 0, -1), which is the forward expected later.
        Engine.Step();
        player.transform.position = new Vector3(20, 0, 20);
        Engine.Step();
        Assert.True(player.canvas.activeSelf);
        // Forward is compared exactly, so the turn must be complete by 5.8 s, and the warning must
        // hide between 5.8 and 6.0 s after the contact.
        Engine.Run(5.8f);
        Assert.True(player.canvas.activeSelf);
        Assert.Equal(new Vector3(-1, 0, -1).normalized, player.transform.forward);
        Engine.Run(0.2f);
        Assert.False(player.canvas.activeSelf);
    }

    sealed class Sharks
    {
        public CameraSwitch near, far;
        public Canvas prompt;
        public Camera main;
    }

    /// <summary>
    /// Both sharks share one main camera, one prompt canvas and one player at the origin; each gets
    /// its own inactive tracking camera, with an inactive tracking device under it.
    /// </summary>
    static Sharks TwoSharks()
    {
        var s = new Sharks { main = MainCamera(), prompt = Add<Canvas>("Prompt") };
        var player = Obj("Player");
        CameraSwitch Shark(string name, float z)
        {
            var shark = Obj(name, tag: "Shark");
            shark.transform.position = new Vector3(0, 0, z);
            var c = shark.AddComponent<CameraSwitch>();
            c.mainCamera = s.main;
            c.secondaryCamera = Add<Camera>("TrackingCamera", shark, active: false);
            c.canvasToCheck = s.prompt;
            c.player = player;
            c.trackingDevice = Obj("TrackingDevice", c.secondaryCamera.gameObject, active: false);
            return c;
        }
        s.far = Shark("WhaleShark", 30);
        s.near = Shark("BlackTip", 10);
        // This Shark-tagged child sits at z = 1, nearer the player than either shark, yet Keypad 1
        // is expected to pick BlackTip at z = 10, so the model object must not count as the
        // nearest shark.
        Obj("Sketchfab_model", s.far.gameObject, tag: "Shark").transform.position = new Vector3(0, 0, 1);
        return s;
    }

    [Fact]
    public void KeypadOneSwitchesToTheNearestSharksCameraAndSwitchBackReturns()
    {
        var s = TwoSharks();
        Engine.Press(KeyCode.Keypad1);
        Engine.Step();
        Assert.True(s.near.secondaryCamera.gameObject.activeSelf);
        Assert.True(s.near.trackingDevice.activeSelf);
        Assert.False(s.main.gameObject.activeSelf);
        Assert.False(s.prompt.gameObject.activeSelf);
        Assert.False(s.far.secondaryCamera.gameObject.activeSelf);
        // Called directly rather than through a key, this shows that SwitchBack alone restores the
        // main camera.
        s.near.SwitchBack();
        Assert.True(s.main.gameObject.activeSelf);
        Assert.False(s.near.secondaryCamera.gameObject.activeSelf);
    }

    [Fact]
    public void CameraSwitchNeedsThePromptOpen()
    {
        var s = TwoSharks();
        s.prompt.gameObject.SetActive(false);
        Engine.Press(KeyCode.Keypad1);
        Engine.Step();
        Assert.True(s.main.gameObject.activeSelf);
        Assert.False(s.near.secondaryCamera.gameObject.activeSelf);
    }

    [Fact]
    public void InFieldOfViewPromptsWhileInTheFrustumAndSwitchesForSevenSecondsOnce()
    {
        var view = Add<InFieldOfView>("Shark");
        view.mainCamera = MainCamera();
        view.sharksCamera = Add<Camera>("Sharks camera", active: false);
        view.viewing = Obj("Prompt", active: false);
        view.image = Obj("Image");
        view.textField = Add<TMP_Text>("Text");
        view.newText = "Look";
        view.transform.position = new Vector3(0, 0, -10);
        Engine.Step();
        Assert.False(view.viewing.activeSelf);
        // At (5, 0, 10) the shark is about 26.6 degrees right of the camera's forward axis and
        // inside the frustum; yawing the camera to -60 puts it about 86.6 degrees off-axis, which
        // the test expects to be outside.
        view.transform.position = new Vector3(5, 0, 10);
        Engine.Step();
        Assert.True(view.viewing.activeSelf);
        view.mainCamera.transform.rotation = Quaternion.Euler(0, -60, 0);
        Engine.Step();
        Assert.False(view.viewing.activeSelf);
        view.mainCamera.transform.rotation = Quaternion.identity;
        // The shark is back in view on this step, so the press on the next step comes while the
        // prompt shows.
        Engine.Step();
        Engine.Press(KeyCode.Keypad1);
        Engine.Step();
        Assert.True(view.sharksCamera.gameObject.activeSelf);
        Assert.False(view.mainCamera.gameObject.activeSelf);
        Assert.Equal("Look", view.textField.text);
        Assert.False(view.image.activeSelf);
        Engine.Run(7f);
        Assert.True(view.mainCamera.gameObject.activeSelf);
        Assert.False(view.sharksCamera.gameObject.activeSelf);
        Assert.False(view.viewing.activeSelf);
        // After the seven-second view ends, a second press is expected to bring back neither the
        // prompt nor the shark camera, so the switch happens only once.
        Engine.Press(KeyCode.Keypad1);
        Engine.Step();
        Assert.False(view.viewing.activeSelf);
        Assert.False(view.sharksCamera.gameObject.activeSelf);
    }

    /// <summary>
    /// The player and the main camera sit at the origin, so a shark's z is its distance. BlackTip
    /// gets no band here; the tests show its band covers 10 and 15 but not 16 or 21.
    /// </summary>
    static ObjectCloseEnough Close()
    {
        MainCamera();
        var close = Add<ObjectCloseEnough>("Player");
        close.canvasToDisplay = Add<Canvas>("Prompt");
        close.initialDisplay = Add<Canvas>("Intro", active: false);
        close.endTask = Add<Canvas>("End", active: false);
        close.minHammer = 20; close.maxHammer = 25;
        close.minWhale = 30; close.maxWhale = 35;
        close.minBronze = 40; close.maxBronze = 45;
        return close;
    }

    /// <summary>
    /// Setting withCamera to false leaves out the inactive TrackingCamera child, which the
    /// proximity check is expected to require.
    /// </summary>
    static GameObject Shark(string species, float z, bool withCamera = true)
    {
        var shark = Obj(species, tag: "Shark");
        shark.transform.position = new Vector3(0, 0, z);
        if (withCamera) Obj("TrackingCamera", shark, active: false);
        return shark;
    }

    [Fact]
    public void PromptShowsWithinTheBandOfAnUntaggedSharkUntilTheEndCanvas()
    {
        var close = Close();
        var shark = Shark("BlackTip", 10);
        Engine.Step();
        Assert.True(close.canvasToDisplay.gameObject.activeSelf);
        shark.transform.position = new Vector3(0, 0, 16);
        Engine.Step();
        Assert.False(close.canvasToDisplay.gameObject.activeSelf);
        // Once the end canvas shows, a shark moved back to z = 10 must no longer bring the prompt
        // up.
        close.endTask.gameObject.SetActive(true);
        Engine.Step();
        shark.transform.position = new Vector3(0, 0, 10);
        Engine.Run(0.1f);
        Assert.False(close.canvasToDisplay.gameObject.activeSelf);
    }

    [Fact]
    public void EachSpeciesHasItsOwnBandAndNeedsItsTrackingCamera()
    {
        // Offset 0 puts each shark inside its own band and offset 6 puts it outside. Hammerhead at
        // 31 lies in the whale band of 30 to 35, and BlackTip at 21 lies in the hammer band, yet
        // both hide the prompt, so each shark is measured only against its own species' band.
        foreach (var (species, z) in new[] { ("BlackTip", 15f), ("Hammerhead", 25f), ("WhaleShark", 30f), ("BronzeShark", 42f) })
            foreach (float offset in new[] { 0f, 6f })
            {
                // Reset clears the previous case's shark and canvases, so only one shark exists
                // per check.
                Engine.Reset();
                var close = Close();
                Shark(species, z + offset);
                Engine.Step();
                Assert.Equal(offset == 0, close.canvasToDisplay.gameObject.activeSelf);
            }
        Engine.Reset();
        var untagged = Close();
        Shark("BlackTip", 10, withCamera: false);
        // Close creates the prompt visible, so it is hidden by hand to see whether a shark without
        // a tracking camera brings it back.
        untagged.canvasToDisplay.gameObject.SetActive(false);
        Engine.Run(0.1f);
        Assert.False(untagged.canvasToDisplay.gameObject.activeSelf);
        Shark("Hammerhead", 22);
        untagged.initialDisplay.gameObject.SetActive(true);
        Engine.Run(0.1f);
        Assert.False(untagged.canvasToDisplay.gameObject.activeSelf);
    }
}
