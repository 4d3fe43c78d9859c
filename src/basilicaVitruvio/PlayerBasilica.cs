/*
 * First-person control: Update turns mouse motion into camera pitch and body yaw and handles the
 * jump, while FixedUpdate sets horizontal velocity from the raw axes relative to the body's facing
 * and keeps the vertical velocity, so gravity and jumps still act. A jump needs enSuelo, which is
 * cleared on jumping and set again on touching a Ground-tagged collider.
 */
using UnityEngine;

namespace basilicaVitruvio
{
    [RequireComponent(typeof(Rigidbody))]
    public class PlayerBasilica : MonoBehaviour
    {
        [Header("Configuración de Movimiento")]
        public float velocidad = 5f;
        public float fuerzaSalto = 5f;
        public float sensibilidadRaton = 2f;

        [Header("Configuración de Cámara")]
        public Camera camaraJugador;

        private float rotacionX = 0f;
        /// <summary>
        /// Starts true, so a jump is allowed before any landing collision.
        /// </summary>
        private bool enSuelo = true;
        private Rigidbody rb;

        void Start()
        {
            rb = GetComponent<Rigidbody>();
            rb.freezeRotation = true;

            // Bloquea el cursor en el centro de la pantalla y lo oculta
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }

        void Update()
        {
            MirarConRaton();
            Saltar();
        }

        void FixedUpdate()
        {
            Moverse();
        }

        private void Moverse()
        {
            float horizontal = Input.GetAxisRaw("Horizontal");
            float vertical = Input.GetAxisRaw("Vertical");

            // Normalizing keeps diagonals at velocidad: right plus forward has length about 1.41,
            // which would give about 7.07 instead of 5.
            Vector3 movimiento = (transform.right * horizontal + transform.forward * vertical).normalized * velocidad;

            rb.linearVelocity = new Vector3(movimiento.x, rb.linearVelocity.y, movimiento.z);
        }

        private void MirarConRaton()
        {
            float mouseX = Input.GetAxis("Mouse X") * sensibilidadRaton;
            float mouseY = Input.GetAxis("Mouse Y") * sensibilidadRaton;

            rotacionX -= mouseY;
            rotacionX = Mathf.Clamp(rotacionX, -90f, 90f);

            // Pitch goes only on the camera and yaw on the body, so transform.forward in Moverse
            // stays level.
            camaraJugador.transform.localRotation = Quaternion.Euler(rotacionX, 0, 0);

            transform.Rotate(Vector3.up * mouseX);
        }

        private void Saltar()
        {
            if (enSuelo && Input.GetKeyDown(KeyCode.Space))
            {
                // The impulse is not scaled by mass, so a heavier Rigidbody jumps lower.
                rb.AddForce(Vector3.up * fuerzaSalto, ForceMode.Impulse);
                enSuelo = false;
            }
        }

        // Comprobamos el Tag del objeto con el que colisionamos
        void OnCollisionEnter(Collision collision)
        {
            if (collision.gameObject.CompareTag("Ground"))
            {
                enSuelo = true;
            }
        }
    }
}
