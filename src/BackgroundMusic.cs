using UnityEngine;
using UnityEngine.UI; // Libreria necesaria per controlar el Volum des de la Interfície gràfica (UI)

/// <summary>
/// Single persistent music player: the first instance survives scene loads and later copies destroy
/// themselves.
/// </summary>
public class BackgroundMusic : MonoBehaviour
{
    public static BackgroundMusic instance;
    public AudioSource audioSource;

    [Header("Interfaccia UI")]
    [Tooltip("Trascina qui il tuo Slider dal Canvas")]
    public Slider volumeSlider;

    [Header("Controllo Volume")]
    [Tooltip("Quantità di volume che cambia ad ogni pressione (da 0.1 a 1.0)")]
    public float stepVolume = 0.1f;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            audioSource = GetComponent<AudioSource>();
        }
        else
        {
            // A scene reload brings a second copy; destroying it keeps one source playing without
            // overlap, and its slider goes to the instance, so the new scene's slider follows the keys.
            instance.volumeSlider = volumeSlider;
            Destroy(gameObject);
        }
    }

    // Esegue il setup della barra appena si avvia la scena
    private void Start()
    {
        // Sincronizziamo la barra con il volume attuale della musica
        if (volumeSlider != null && audioSource != null)
        {
            volumeSlider.value = audioSource.volume;
        }
    }

    private void Update()
    {
        if (audioSource != null)
        {
            // Controllo Tastiera: Aumentar volum
            if (Input.GetKeyDown(KeyCode.Plus) || Input.GetKeyDown(KeyCode.KeypadPlus))
            {
                // Volume is clamped right after each step, so one press from 0.95 with step 0.1
                // gives 1, not 1.05.
                audioSource.volume += stepVolume;
                audioSource.volume = Mathf.Min(audioSource.volume, 1f); // Límit - Sempre Max 1

                AggiornaSlider();
            }

            // Controllo Tastiera: Disminuir Volum
            if (Input.GetKeyDown(KeyCode.Minus) || Input.GetKeyDown(KeyCode.KeypadMinus))
            {
                // Same for lowering: 0.05 minus 0.1 is floored to 0.
                audioSource.volume -= stepVolume;
                audioSource.volume = Mathf.Max(audioSource.volume, 0f); // Límit - Mínim 0

                AggiornaSlider();
            }
        }
    }

    /// <summary>
    /// Keeps the slider in step with keyboard changes; without it the slider would show the old
    /// value.
    /// </summary>
    private void AggiornaSlider()
    {
        if (volumeSlider != null)
        {
            // Actualizamos la UI para que su posición cambie con las teclas
            volumeSlider.value = audioSource.volume;
        }
    }
}
