using UnityEngine;
using UnityEngine.UI; // Non dimenticare questa riga per toccare gli Slider!

/// <summary>
/// Binds a UI slider to the persistent BackgroundMusic volume; if no music instance exists at
/// Start, the slider is never wired up.
/// </summary>
public class AudioUIController : MonoBehaviour
{
    [Header("Componentes de UI")]
    public Slider volumeSlider;

    // All'avvio, agganciamo lo Slider alla logica della musica
    private void Start()
    {
        if (BackgroundMusic.instance != null && BackgroundMusic.instance.audioSource != null)
        {
            // Mostra la posizione attuale della musica sullo Slider
            volumeSlider.value = BackgroundMusic.instance.audioSource.volume;

            // Dice allo Slider di chiamare la funzione ChangeVolume qui
            volumeSlider.onValueChanged.AddListener(ChangeVolume);
        }
    }

    // Questa funzione cambia effettivamente il volume ed è accessibile anche dal bottone
    public void ChangeVolume(float value)
    {
        if (BackgroundMusic.instance != null && BackgroundMusic.instance.audioSource != null)
        {
            BackgroundMusic.instance.audioSource.volume = value;
        }
    }
}
