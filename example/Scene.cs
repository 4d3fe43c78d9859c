/*
 * Builds each scene from code. Every scene gets a ground, a music object with an AudioSource and
 * BackgroundMusic tied to a volume slider, and a player body with a Rigidbody and a camera. The
 * name then picks the player script and the camera rig. The returned Scene keeps the body, camera,
 * animator and slider for the host and the tests.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds a scene in code, as the engine would load it, and keeps what the host drives and prints.
/// </summary>
public class Scene
{
    public GameObject body;
    public Camera camera;
    public Animator animator;
    public Slider slider;

    /// <summary>Loads "player", "basilica" or "gallery": what is marked DontDestroyOnLoad stays.</summary>
    public static Scene Load(string name)
    {
        var scene = new Scene();
        // Build runs inside LoadScene, after the old objects that are not kept are gone.
        Engine.LoadScene(() => scene.Build(name));
        return scene;
    }

    void Build(string name)
    {
        // The ground stays at height 0, so the body placed at y 1 falls onto it in the first
        // frames.
        new GameObject("Ground") { tag = "Ground" };

        var music = new GameObject("Music");
        music.AddComponent<AudioSource>();
        var sliderObject = new GameObject("Slider");
        slider = sliderObject.AddComponent<Slider>();
        // The slider goes in through the fields action, so it is set before BackgroundMusic's
        // Awake runs. The AudioSource is added first for the same reason.
        music.AddComponent<BackgroundMusic>(backgroundMusic => backgroundMusic.volumeSlider = slider);
        sliderObject.AddComponent<AudioUIController>().volumeSlider = slider;

        body = new GameObject("Player");
        body.transform.position = new Vector3(0, 1, 0);
        body.AddComponent<Rigidbody>();
        camera = new GameObject("Camera").AddComponent<Camera>();

        switch (name)
        {
            case "player":
                var model = new GameObject("Model");
                model.transform.SetParent(body.transform);
                animator = model.AddComponent<Animator>();
                var player = body.AddComponent<Player>();
                player.videocamera = camera;
                player.asseTarget = Pivot(out player.target);
                break;
            case "basilica":
                camera.transform.SetParent(body.transform);
                camera.transform.localPosition = new Vector3(0, 1.6f, 0);
                body.AddComponent<basilicaVitruvio.PlayerBasilica>().camaraJugador = camera;
                break;
            case "gallery":
                var gallery = body.AddComponent<VirtualGallery.PlayerBasilica2>();
                gallery.cam = camera;
                gallery.ejeTarget = Pivot(out gallery.target);
                body.AddComponent<VirtualGallery.EscapeGallery>();
                break;
        }
    }

    /// <summary>The pivot, a child of the body, with the camera's target behind and above it.</summary>
    GameObject Pivot(out GameObject target)
    {
        var pivot = new GameObject("Pivot");
        pivot.transform.SetParent(body.transform);
        pivot.transform.localPosition = Vector3.zero;
        target = new GameObject("CameraTarget");
        target.transform.SetParent(pivot.transform);
        target.transform.localPosition = new Vector3(0, 2, -4);
        // With the body at (0, 1, 0) and unturned, the target sits at (0, 3, -4), which is where
        // the camera starts.
        camera.transform.position = target.transform.position;
        return pivot;
    }
}
