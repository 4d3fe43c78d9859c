using UnityEngine;

namespace VirtualGallery
{
    public class EscapeGallery : MonoBehaviour
    {
        void Update()
        {
            // La tecla ESC es la estándar para desbloquear el cursor del mouse en Games de Visualización
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape only releases the cursor and calls Quit; nothing locks it again here.
                SalirGaleria();
            }
        }

        public void SalirGaleria()
        {
            // 1. Desbloqueamos el puntero del mouse para que pueda copiar links o presionar atrás en el navegador
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;

            // 2. Llamamos a Quit(). WEBGL NO CIERRA LA PESTAÑA POR CÓDIGO. 
            // En WebGL, si se llama a Quit(), Unity muestra un aviso en la consola o el juego se detiene visualmente.
            Application.Quit();

            Debug.Log("Modo navegación web activado. El usuario puede salir.");
        }
    }
}
