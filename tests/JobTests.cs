/*
 * Runs the scenes as the example builds them through the stub's frame step. After counted frames
 * it checks music volume, the slider, movement, facing, the camera, jumps and quitting. Each test
 * starts from a cleared object list and music instance and sets its input before every frame. The
 * numbers rest on the stub's fixed 0.02 s frame and gravity of 9.81, so an airborne body loses
 * about 0.196 of vertical speed a frame.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The scripts' jobs, through the scenes as the example builds them and the engine's frame step.
/// One class, so the engine's static state is never shared by two tests at once.
/// </summary>
public class JobTests
{
    /// <summary>A fresh run: no object of an earlier test and no music instance yet.</summary>
    static Scene Load(string name)
    {
        // Objects are cleared outright, because LoadScene would keep any object an earlier test
        // marked DontDestroyOnLoad. The static instance is reset so none carries over.
        Engine.objects.Clear();
        BackgroundMusic.instance = null;
        return Scene.Load(name);
    }

    /// <summary>Runs n frames, setting the input of each before it.</summary>
    static void Frames(int n, Action input = null)
    {
        for (var i = 0; i < n; i++)
        {
            // Input goes in before each frame because Engine.Frame clears keys, buttons and axes
            // at its end.
            input?.Invoke();
            Engine.Frame();
        }
    }

    static void Walk() => Input.axes["Vertical"] = 1;
    static Action Press(KeyCode key) => () => Input.keysDown.Add(key);
    static Action Mouse(float x, float y) => () => { Input.axes["Mouse X"] = x; Input.axes["Mouse Y"] = y; };
    static float Volume => BackgroundMusic.instance.audioSource.volume;

    static void Near(Vector3 expected, Vector3 actual) =>
        Assert.True((expected - actual).magnitude < 0.01f, $"expected {expected}, got {actual}");

    [Fact]
    public void MusicSurvivesAReloadAndItsNewCopyIsDestroyed()
    {
        Load("player");
        var music = BackgroundMusic.instance;
        Frames(1, Press(KeyCode.Minus));
        // This calls Scene.Load, not the local Load, so the kept music meets a fresh copy from the
        // new scene.
        Scene.Load("player");
        Frames(1);
        Assert.Same(music, BackgroundMusic.instance);
        Assert.Equal(0.9f, Volume, 3);
        Assert.Same(music.gameObject, Assert.Single(Engine.objects, o => o.GetComponent<BackgroundMusic>() != null));
    }

    [Fact]
    public void KeysStepTheVolumeWithinZeroAndOneAndTheSliderFollows()
    {
        var scene = Load("gallery");
        Frames(1, Press(KeyCode.Minus));
        Assert.Equal(0.9f, Volume, 3);
        Assert.Equal(0.9f, scene.slider.value, 3);
        // From 0.9, two Plus presses reach 1 and stay there. Eleven Minus presses from 1 reach 0
        // after ten and then hold at 0.
        Frames(2, Press(KeyCode.Plus));
        Assert.Equal(1f, Volume);
        Frames(11, Press(KeyCode.KeypadMinus));
        Assert.Equal(0f, Volume);
        Assert.Equal(0f, scene.slider.value);
    }

    [Fact]
    public void TheSliderShowsAndSetsTheVolume()
    {
        var scene = Load("basilica");
        var source = BackgroundMusic.instance.audioSource;
        source.volume = 0.4f;
        Frames(1);
        Assert.Equal(0.4f, scene.slider.value);
        scene.slider.value = 0.7f;
        Assert.Equal(0.7f, source.volume);
        // With no instance, moving the slider no longer reaches the source.
        BackgroundMusic.instance = null;
        scene.slider.value = 0.2f;
        Assert.Equal(0.7f, source.volume);
    }

    [Fact]
    public void ChangeVolumeWithoutAnAudioSourceChangesNothing()
    {
        var scene = Load("basilica");
        Frames(1);
        var source = BackgroundMusic.instance.audioSource;
        BackgroundMusic.instance.audioSource = null;
        scene.slider.value = 0.3f;
        Assert.Equal(1f, source.volume);
    }

    [Fact]
    public void PlayerWalksWhereTheCameraLooksAndStandsStillWhileAttacking()
    {
        var scene = Load("player");
        var body = scene.body.GetComponent<Rigidbody>();
        // Falling from y 1 takes about √(2/9.81) ≈ 0.45 s, some 23 frames, so the 40 idle frames
        // leave the body on the ground before it walks.
        Frames(1, Mouse(45, 0));
        Frames(40);
        Frames(30, Walk);
        Near(new Vector3(3, 0, 0), body.linearVelocity);
        Near(new Vector3(1, 0, 0), scene.body.transform.forward);
        Assert.True(scene.animator.GetFloat("camminare") > 0.9f);

        Frames(1, () => { Walk(); Input.buttonsDown.Add("Fire1"); });
        Assert.Contains("attaccare", scene.animator.triggers);
        var facing = scene.body.transform.forward;
        scene.body.transform.rotation = Quaternion.Euler(0, 180, 0);
        // At 0.02 s a frame, the press frame and these 49 make 50 frames, one second of engine
        // time. The body is still held after them, and one frame more restores the facing it had
        // before.
        Frames(49, Walk);
        Near(Vector3.zero, body.linearVelocity);
        Near(new Vector3(0, 0, -1), scene.body.transform.forward);
        Frames(1, Walk);
        Near(facing, scene.body.transform.forward);
        Frames(2, Walk);
        Near(new Vector3(3, 0, 0), body.linearVelocity);
    }

    [Fact]
    public void ASecondAttackWithinASecondRestartsTheAttackAndItsTimer()
    {
        var scene = Load("player");
        var body = scene.body.GetComponent<Rigidbody>();
        Action attack = () => { Walk(); Input.buttonsDown.Add("Fire1"); };
        Frames(40);
        Frames(1, attack);
        Frames(24, Walk);
        Frames(1, attack);
        Frames(1, () => { Walk(); Mouse(45, 0)(); });
        // The first attack's second would end 25 frames after the second press. Zero velocity 49
        // frames after that press shows the timer started again.
        Frames(48, Walk);
        Near(Vector3.zero, body.linearVelocity);
        Frames(3, Walk);
        Near(new Vector3(3, 0, 0), body.linearVelocity);
        Frames(30, Walk);
        Near(new Vector3(1, 0, 0), scene.body.transform.forward);
    }

    [Fact]
    public void MouseOrbitsThePlayerCameraWithPitchHeldInRange()
    {
        var scene = Load("player");
        var player = scene.body.GetComponent<Player>();
        Frames(1, Mouse(45, -100));
        Frames(40);
        // (0.5, −0.866, 0) points 60° below level, so a pitch input of −100 is held at 60°. An
        // input of +100 from there stops at 30° above, (0.866, 0.5, 0).
        Near(new Vector3(0.5f, -MathF.Sin(MathF.PI / 3), 0), player.asseTarget.transform.forward);
        Near(player.target.transform.position, scene.camera.transform.position);
        Frames(1, Mouse(0, 100));
        Near(new Vector3(MathF.Cos(MathF.PI / 6), 0.5f, 0), player.asseTarget.transform.forward);
    }

    [Fact]
    public void PlayerWithoutAnimatorLogsTheErrorAndDisablesItself()
    {
        var scene = Load("player");
        // The stub's Destroy detaches the model, so the animator is no longer under the body.
        UnityEngine.Object.Destroy(scene.animator.gameObject);
        var log = new StringWriter();
        var stdout = Console.Out;
        // In the stub, Debug.LogError writes to the console, so the test captures the console
        // output.
        Console.SetOut(log);
        Frames(2, Walk);
        Console.SetOut(stdout);
        Assert.Contains("Animator non trovato!", log.ToString());
        Assert.False(scene.body.GetComponent<Player>().enabled);
    }

    [Fact]
    public void GalleryPlayerWalksAlongItsFacingAndJumpsOnlyFromTheGround()
    {
        var scene = Load("gallery");
        var body = scene.body.GetComponent<Rigidbody>();
        body.mass = 2;
        Frames(1, () => { Mouse(45, 0)(); Input.keysDown.Add(KeyCode.Space); });
        // The body still hangs at y 1, so the Space press in this frame leaves it falling.
        Assert.True(body.linearVelocity.y < 0);
        Frames(60);
        Near(new Vector3(1, 0, 0), scene.body.transform.forward);
        Frames(1, Walk);
        Near(new Vector3(5, 0, 0), body.linearVelocity);

        Frames(1, Press(KeyCode.Space));
        Assert.Equal(5f, body.linearVelocity.y, 3);
        Frames(1, Press(KeyCode.Space));
        // By the next frame, physics has already taken 9.81 × 0.02 ≈ 0.196 from the 5, and Space
        // pressed in the air adds nothing.
        Assert.Equal(5f - 9.81f * Time.fixedDeltaTime, body.linearVelocity.y, 3);
        // A jump at 5 stays up about 2 × 5 / 9.81 ≈ 1.02 s, some 51 frames, so 60 frames bring the
        // body back down.
        Frames(60);
        Frames(1, Press(KeyCode.Space));
        Assert.Equal(5f, body.linearVelocity.y, 3);
    }

    [Fact]
    public void BasilicaPlayerLooksWithTheMouseWalksAtItsSpeedAndJumpsOnce()
    {
        var scene = Load("basilica");
        var body = scene.body.GetComponent<Rigidbody>();
        var fall = 9.81f * Time.fixedDeltaTime;
        Frames(1, () => { Mouse(45, -100)(); Input.keysDown.Add(KeyCode.Space); });
        Near(new Vector3(1, 0, 0), scene.body.transform.forward);
        Near(new Vector3(0, -1, 0), scene.camera.transform.forward);
        // Here the first Space lifts the body while it is still at y 1, before the frame's physics
        // takes one fall step.
        Assert.Equal(5f - fall, body.linearVelocity.y, 3);
        Frames(1, Press(KeyCode.Space));
        Assert.Equal(5f - 2 * fall, body.linearVelocity.y, 3);

        // Rising at 5 from y 1, the body is airborne about 0.51 + 0.68 ≈ 1.19 s, some 60 frames,
        // so 80 frames are enough for it to land.
        Frames(80);
        Frames(1, () => { Walk(); Input.axes["Horizontal"] = 1; });
        // Facing +x, the right direction is (0, 0, −1), so forward plus right is (1, 0, −1). The
        // velocity keeps a length of 5, not 5√2.
        Near(new Vector3(5 / MathF.Sqrt(2), 0, -5 / MathF.Sqrt(2)), body.linearVelocity);
        Frames(1, Press(KeyCode.Space));
        Assert.Equal(5f, body.linearVelocity.y, 3);
    }

    [Fact]
    public void EscapeFreesTheCursorAndQuits()
    {
        Load("gallery");
        var quit = false;
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        Frames(1);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Frames(1, Press(KeyCode.Escape));
        // The handler is removed because Application.quitting is static and would outlive this
        // test.
        Application.quitting -= onQuit;
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
        Assert.True(quit);
    }
}
