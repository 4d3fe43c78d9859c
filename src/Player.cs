using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Player : MonoBehaviour
{
    [Header("Configurazione del Movimento")]
    [Tooltip("Velocità di base durante la camminata")]
    public float velocitaCamminata = 3f;
    
    [Tooltip("Velocità di rotazione del personaggio su se stesso")]
    public float velocitaRotazione = 10f;

    [Header("Configurazione della Videocamera")]
    [Tooltip("Offset per far guardare la videocamera verso la testa e non ai piedi")]
    public Vector3 offsetVideocamera = new Vector3(0, 2f, 0);
    
    [Tooltip("La videocamera principale che segue il giocatore")]
    public Camera videocamera; 
    
    [Tooltip("L'oggetto vuoto che fa da asse per la rotazione. Deve essere figlio del Player")]
    public GameObject asseTarget; 
    
    [Tooltip("L'oggetto target che la videocamera insegue. Deve essere figlio di 'asseTarget'")]
    public GameObject target; 

    public float fluiditaVideocamera = 10f;
    public float sensibilitaOrizzontale = 2f;
    public float sensibilitaVerticale = 2f;

    [Header("Configurazione dell'Animazione")]
    [Tooltip("Fluidità per la transizione tra Idle e Camminata")]
    public float fluiditaAnimazione = 0.1f;

    private Rigidbody _rb;
    private Animator _animator;
    
    private Vector3 _direzioneInput;
    private bool _staAttaccando = false;
    private float _rotazioneOrizzontale;
    private float _rotazioneVerticale;
    private Quaternion _rotazioneInizialeAttacco;

    // Initialization
    void Start()
    {
        // Missing Animator disables this component, which stops Update, LateUpdate and FixedUpdate
        // alike.
        _rb = GetComponent<Rigidbody>();
        // Ho aggiunto 'InChildren' perché il modello 3D (col componente Animator) 
        // è figlio (child) del giocatore principale, quindi non è allo stesso livello del Rigidbody!
        _animator = GetComponentInChildren<Animator>(); 

        if (_animator == null)
        {
            Debug.LogError("Animator non trovato!");
            enabled = false;
        }

        // Frozen physics rotation, so only MoveRotation turns the body and collisions cannot tip
        // it over.
        _rb.freezeRotation = true;

        // Cursor
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    void Update()
    {
        GestisciInput();
        GestisciAttacco();
        AggiornaAnimator();
    }

    /// <summary>
    /// Velocity is set in FixedUpdate to match the physics step, while input is read every frame in
    /// Update.
    /// </summary>
    void FixedUpdate()
    {
        if (!_staAttaccando)
        {
            GestisciMovimento();
            GestisciRotazione();
        }
        else
        {
            // During the attack horizontal speed is zeroed but Y kept, so the character still
            // falls under gravity.
            _rb.linearVelocity = new Vector3(0, _rb.linearVelocity.y, 0);
            _rb.angularVelocity = Vector3.zero; // Evita il drift rotazionale
        }
    }


    /// <summary>
    /// Camera moves in LateUpdate, after all Update calls this frame, so it follows the latest
    /// position.
    /// </summary>
    void LateUpdate()
    {
        MuoviVideocamera();
    }

    // *********************************
    // CONTROL
    // *********************************

    // Gestione dell'Input
    private void GestisciInput()
    {
        // Zeroing the input while attacking also drives the "camminare" parameter to 0 in
        // AggiornaAnimator.
        if (_staAttaccando)
        {
            _direzioneInput = Vector3.zero;
            return;
        }

        var inputHorizontal = Input.GetAxis("Horizontal");
        var inputVertical = Input.GetAxis("Vertical");
        var trasformVideocamera = videocamera.transform;

        // La direzione basata sulla camera (Su/Giù/Sinistra/Destra)
        var forward = trasformVideocamera.forward;
        var right = trasformVideocamera.right;

        // Forziamo il movimento orizzontale
        forward.y = 0;
        // Dropping Y keeps movement flat when the camera looks up or down; normalizing restores
        // unit length.
        right.y = 0;
        forward.Normalize();
        right.Normalize();

        // Normalized, so diagonals are not faster: (1,1) becomes length 1, not about 1.41.
        _direzioneInput = (forward * inputVertical + right * inputHorizontal).normalized;
    }

    // Gestione dell'Attacco
    private void GestisciAttacco()
    {
        // Each press restarts the attack: the pending TerminaAttacco is cancelled, so the attack
        // ends 1 second after the last press.
        if (Input.GetButtonDown("Fire1"))
        {
            _staAttaccando = true;
            _rotazioneInizialeAttacco = _rb.rotation; // Memorizza la rotazione
            _animator.SetTrigger("attaccare");
            
            // Usa un delay di 1 secondo per far tornare nello stato di Idle
            CancelInvoke(nameof(TerminaAttacco));
            Invoke(nameof(TerminaAttacco), 1f);
        }
    }

    /// <summary>
    /// Restores the facing stored at attack start, undoing any turn the animation caused.
    /// </summary>
    private void TerminaAttacco()
    {
        _staAttaccando = false;
        _rb.MoveRotation(_rotazioneInizialeAttacco); // Ripristina la rotazione
    }

    // Aggiorna le animationi
    private void AggiornaAnimator()
    {
        // Magnitude is 0 or 1 after normalizing, so the animator blends between idle and walk.
        var velocitaMagnitudine = _direzioneInput.magnitude;
        _animator.SetFloat(
            "camminare", velocitaMagnitudine,
            fluiditaAnimazione, Time.deltaTime
        );
    }

    // *********************************
    // MOVIMENTO E ROTAZIONE
    // *********************************

    // Gestisce il movimento
    private void GestisciMovimento()
    {
        // Imposta la nuova velocità mantenendo la gravità esistente (componente Y)
        var newVelocita = _direzioneInput * velocitaCamminata;
        _rb.linearVelocity = new Vector3(newVelocita.x, _rb.linearVelocity.y, newVelocita.z);
    }

    private void GestisciRotazione()
    {
        // Se c'è un input per direzionarsi, gireremo
        if (_direzioneInput.magnitude > 0.01f)
        {
            var rotazioneTarget = Quaternion.LookRotation(_direzioneInput);
            
            // Interpola la rotazione da quella attuale verso quella target
            var newRotazione = Quaternion.Slerp(
                _rb.rotation, 
                rotazioneTarget, 
                velocitaRotazione * Time.fixedDeltaTime
            );

            _rb.MoveRotation(newRotazione);
        }
    }

    // *********************************
    // CAMERA
    // *********************************
    public void MuoviVideocamera()
    {
        // Sposta asseTarget per far orbitare la videocamera
        asseTarget.transform.position = _rb.position; // Segue il player

        // Ruota la videocamera usando il mouse
        // Movimento Verticale
        _rotazioneVerticale -= Input.GetAxis("Mouse Y") * sensibilitaVerticale;
        // Pitch stays between -30 and 60 degrees so the camera cannot flip over the character.
        _rotazioneVerticale = Mathf.Clamp(_rotazioneVerticale, -30f, 60f); // Limita l'angolo verticale

        // Movimento Orizzontale
        _rotazioneOrizzontale += Input.GetAxis("Mouse X") * sensibilitaOrizzontale;

        // Applica le rotazioni a asseTarget
        asseTarget.transform.eulerAngles = new Vector3(_rotazioneVerticale, _rotazioneOrizzontale, 0);

        // Segue l'oggetto target con un movimento fluido
        videocamera.transform.position = Vector3.Lerp(
            videocamera.transform.position, target.transform.position, fluiditaVideocamera * Time.deltaTime
        );

        // Guarda sempre verso il personaggio
        videocamera.transform.LookAt(_rb.position + offsetVideocamera);
    }
}
