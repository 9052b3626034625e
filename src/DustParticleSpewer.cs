/*
 * Kicks up dust under a vehicle. Awake spawns a particle prefab under an anchor, or under this
 * object, with emission off. Update turns emission on while the VehicleEngine on the same object
 * reports that it is grounded and moving. On low-memory devices the component removes itself and
 * spawns nothing.
 */
using UnityEngine;

//Controls the dust kicked up when on ground
public class DustParticleSpewer : MonoBehaviour
{

    public GameObject particlePrefab;
    public Transform particleAnchor;
    private GameObject _PS;
    public bool forceLowMem = false;

    private ParticleSystem[] _PSList = new ParticleSystem[0];
    private VehicleEngine _engine;
    /// <summary>
    /// Starts true so that the first SetParticleEnableState(false) call in Awake really switches
    /// emission off.
    /// </summary>
    private bool _enabled = true;

    void Awake()
    {
        Debug.Log("DustParticleSpewer::Awake()");

        // check for low mem
        bool lowMem = SystemInfo.systemMemorySize < 256;
        if (lowMem || forceLowMem)
        {
            Destroy( this ); // Destroy custom particle creatinos if we are in low memory.
            Debug.Log("DustParticleSpewer::~Awake()");
            return;
        }

        //cache grounded-ness
        _engine = GetComponent<VehicleEngine>();

        // try to instantiate 
        if (particlePrefab != null)
        {
            _PS = Instantiate(particlePrefab) as GameObject;
            _PSList = _PS.GetComponentsInChildren<ParticleSystem>();
            if (particleAnchor != null) {
                _PS.transform.parent = particleAnchor;
            }
            else
            {
                _PS.transform.parent = transform;
            }

            _PS.transform.localPosition = Vector3.zero;
            SetParticleEnableState(false);
        }

        Debug.Log("DustParticleSpewer::~Awake()");
    }

    void Update()
    {
        //spew dust, if grounded and kick on
        if (_engine._pVehicleIsGrounded && _engine._pSpeedFraction > 0.015)
        {
            SetParticleEnableState(true);
        }
        else
        {
            SetParticleEnableState(false);
        }
    }

    private void SetParticleEnableState(bool state)
    {
        // Only touches the particle systems when the state changes, not every frame.
        if (_enabled == state)
            return;

        foreach (ParticleSystem ps in _PSList)
        {
            ps.enableEmission = state;
        }

        _enabled = state;
    }
}
