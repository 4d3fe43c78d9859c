using UnityEngine;

namespace VirtualGallery
{
    /// <summary>
    /// Third-person controller: camera orbits a pivot and the body always faces the camera's flat
    /// forward.
    /// </summary>
    public class PlayerBasilica2 : MonoBehaviour
    {
        [Header("Referencias")]
        public Camera cam;
        public Rigidbody rb;
        public GameObject target;
        public GameObject ejeTarget;
        
        [Header("Movimiento")]
        public float velocidad = 5f;
        public float fuerzaSalto = 5f;
        
        [Header("Cámara")]
        public float sensibilidadH = 2f;
        public float sensibilidadV = 2f;
        public Vector3 offsetCam;
        [Range(0.01f, 1f)]
        public float t = 0.5f;
        
        private float rotateHorizontal;
        private float rotateVertical;
        /// <summary>
        /// Starts false: no jump until the first "Ground" collision.
        /// </summary>
        private bool puedeSaltar = false;

        void Start()
        {
            if (rb == null)
            {
                rb = GetComponent<Rigidbody>();
            }

            // Frenamos la rotación física del Rigidbody para que no se caiga ni se vuelque
            rb.freezeRotation = true;

            // Bloqueamos el cursor en el centro y lo ocultamos
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }

        void LateUpdate()
        {
            CameraMovePC();
            // Jump input is read in LateUpdate, still once per frame, so GetKeyDown presses are
            // not missed.
            Saltar();
        }

        void FixedUpdate()
        {
            MovimientoPC();
        }

        void MovimientoPC()
        {
            // Leemos 1, 0 o -1 sin suavizado (Axis Raw) para controles de plataforma secos
            float inputVertical = Input.GetAxisRaw("Vertical");
            float inputHorizontal = Input.GetAxisRaw("Horizontal");

            // 1. Calculamos la dirección basada SOLO en la orientación del objeto (player)
            // Usamos un vector limpio para que cada tecla mueva el player en su eje exacto
            Vector3 moveDirection = (transform.forward * inputVertical + transform.right * inputHorizontal).normalized * velocidad;

            // 2. Aplicamos el movimiento manteniendo la gravedad en el eje Y
            rb.linearVelocity = new Vector3(moveDirection.x, rb.linearVelocity.y, moveDirection.z);

            // 3. Rotamos el orientador del player siempre hacia donde apunta la cámara
            Vector3 forwardCam = cam.transform.forward;
            forwardCam.y = 0; // Anular eje Y para que no se tumbe al mirar arriba

            // Looking straight down makes the flattened forward zero; assigning it would give an
            // invalid facing.
            if (forwardCam != Vector3.zero)
            {
                // Al cambiar la forward directamente, el player actualiza su transform.forward de inmediato
                transform.forward = forwardCam; 
            }
        }

        public void CameraMovePC()
        {
            // 1. SEGUIMIENTO FALSO LERP DE LA CÁMARA (Para evitar vibraciones del Rigidbody)
            cam.transform.position = Vector3.Lerp(cam.transform.position, target.transform.position, Mathf.SmoothStep(0, 1, t));

            // 2. Movimiento Vertical
            rotateVertical -= Input.GetAxis("Mouse Y") * sensibilidadV;
            // Vertical orbit limited to -30 through 60 degrees.
            rotateVertical = Mathf.Clamp(rotateVertical, -30f, 60f); // Límite para no ver la espalda
            
            // 3. Movimiento Horizontal
            rotateHorizontal += Input.GetAxis("Mouse X") * sensibilidadH;
            
            // Rotamos el eje invisible que orbita
            if (ejeTarget != null)
            {
                ejeTarget.transform.eulerAngles = new Vector3(rotateVertical, rotateHorizontal, 0);
            }
            
            // 4. LA CÁMARA MIRA AL PLAYER
            // Usamos el transform.position del player en cam.LookAt
            cam.transform.LookAt(this.transform.position + offsetCam);
        }

        void Saltar()
        {
            if (puedeSaltar && Input.GetKeyDown(KeyCode.Space))
            {
                // Impulso instantáneo del Rigidbody
                rb.AddForce(Vector3.up * fuerzaSalto * rb.mass, ForceMode.Impulse);
                puedeSaltar = false;
            }
        }

        void OnCollisionEnter(Collision collision)
        {
            if (collision.gameObject.CompareTag("Ground"))
            {
                // Any "Ground" contact rearms the jump, including touching a wall tagged Ground.
                puedeSaltar = true;
            }
        }
    }
}
