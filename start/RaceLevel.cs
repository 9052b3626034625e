/*
 * The host's level part: builds the objects of a race level as its scene would, when the game
 * loads one. Every route ("route" + number) gets the same minimal level along +z: the player's
 * vehicle with its scripts, one racing line with a sector, chi and stud pickups, a rip point, a
 * crate of collateral, and the finish line whose DuelControllerSpawner spawns the DuelController
 * (its trigger signals OnPlayerEnter) with a win and a lose cutscene. The prefabs, and the assets
 * that scripts load by path (registered), are made once, at the first level load. Art is missing:
 * renderers and materials are blank placeholders, and a cutscene's animation is a blank clip of
 * fixed length whose end event completes the cutscene.
 */
using System.Reflection;

using UnityEngine;

public static partial class Program
{
    public const string PLAYER_LAYER = "Player";
    public const float CUTSCENE_LENGTH = 5f;

    static readonly Vector3[] s_racingLinePoints = { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 100f), new Vector3(20f, 0f, 250f) };

    // The level's prefabs; an engine reset destroys them, and the next level load makes them again.
    static Pickup s_chi;
    static Pickup s_stud;
    static GameObject s_dust;
    static GameObject s_duelController;

    static void BuildLevel(string levelName, bool additive)
    {
        if (!levelName.StartsWith(GameDataFacade._cNodeName_RouteNameBase))
        {
            return;
        }
        if (s_chi == null)
        {
            RegisterLevelAssets();
            s_chi = MakePickup("Pickups/Chi", GlobalDefines.PICKUP_TYPE.CHI, 1);
            s_stud = MakePickup("Pickups/StudSilver", GlobalDefines.PICKUP_TYPE.STUD, 10);
            s_dust = EngineHost.CreatePrefab("DustParticles");
            SceneObject("Dust", s_dust.transform, Vector3.zero).AddComponent<ParticleSystem>();
            s_duelController = DuelControllerPrefab();
        }

        GameObject manager = SceneObject("GameManager", null, Vector3.zero);
        manager.AddComponent<GameTimer>();

        GameObject line = SceneObject("RacingLine", null, Vector3.zero);
        RacingLine racingLine = line.AddComponent<RacingLine>();
        racingLine._sectors = new TrackSector[] { new TrackSector() };
        for (int i = 0; i < s_racingLinePoints.Length; i++)
        {
            SceneObject("Point" + i, line.transform, s_racingLinePoints[i]);
        }

        GameObject track = SceneObject("Track", null, Vector3.zero);
        foreach (float z in new[] { 20f, 40f })
        {
            Object.Instantiate(s_chi.gameObject, new Vector3(0f, 0f, z), Quaternion.identity);
            Object.Instantiate(s_stud.gameObject, new Vector3(0f, 0f, z + 10f), Quaternion.identity);
        }

        GameObject ripPoint = SceneObject("RipPoint", track.transform, new Vector3(0f, 0f, 70f));
        ripPoint.AddComponent<RipPoint>();
        Box(ripPoint, new Vector3(20f, 5f, 2f));

        GameObject crate = SceneObject("Crate", track.transform, new Vector3(0f, 0f, 85f));
        Collateral collateral = crate.AddComponent<Collateral>();
        Box(crate, new Vector3(2f, 2f, 2f));
        GameObject bits = SceneObject("CrateBits", crate.transform, crate.transform.position);
        bits.AddComponent<MeshRenderer>();
        collateral.explodableBits = new GameObject[] { bits };

        GameObject finish = SceneObject("FinishLine", track.transform, s_racingLinePoints[s_racingLinePoints.Length - 1]);
        finish.transform.rotation = Quaternion.LookRotation(s_racingLinePoints[2] - s_racingLinePoints[1]);
        finish.AddComponent<DuelControllerSpawner>().duelControllerPrefab = s_duelController;

        manager.SetActive(true);
        line.SetActive(true);
        track.SetActive(true);
        Vehicle().SetActive(true);
    }

    // The player's speedor: the engine and its helpers on the root (Player layer), the collision
    // collider, the rider the animation and character handlers drive, its camera and engine sound.
    static GameObject Vehicle()
    {
        GameObject vehicle = SceneObject(GlobalDefines._cPlayerName, null, Vector3.zero);
        vehicle.layer = LayerMask.NameToLayer(PLAYER_LAYER);
        vehicle.AddComponent<VehicleEngine>();
        vehicle.AddComponent<VehicleRipCordController>();
        SetField(vehicle.AddComponent<VehicleTendingHandler>(), "_tendingEnabled", true);
        vehicle.AddComponent<DustParticleSpewer>().particlePrefab = s_dust;
        vehicle.AddComponent<ModulateSpeedorSound>();

        GameObject collision = SceneObject(GlobalDefines._cCollisionCollider, vehicle.transform, Vector3.zero);
        collision.layer = vehicle.layer;
        collision.AddComponent<BoxCollider>().size = new Vector3(1.5f, 1.5f, 2.5f);

        GameObject rider = SceneObject("Rider", vehicle.transform, Vector3.zero);
        rider.AddComponent<Animation>();
        VehicleAnimationHandler animationHandler = rider.AddComponent<VehicleAnimationHandler>();
        GameObject model = SceneObject("SpeedorModel", rider.transform, Vector3.zero);
        SetField(animationHandler, "_speedorModelRoot", model.transform);
        CharacterHandler character = rider.AddComponent<CharacterHandler>();
        for (int i = 0; i < (int)GlobalDefines.CHARACTERS.NUM_CHARACTERS; i++)
        {
            character._materialCharachterLocations[i] = "Characters/" + GlobalDefines.NameString(i);
            character._materialSpeedorLocations[i] = "Speedors/" + GlobalDefines.NameString(i);
        }
        character._materialWingLocations = new[] { "Characters/Wings_Eagle", "Characters/Wings_Raven" };
        character._headParts = new[] { Part("Head", model) };
        character._torsoParts = new[] { Part("Torso", model) };
        character._legParts = new[] { Part("Legs", model) };
        for (int i = 0; i < character._helmets.Length; i++)
        {
            character._helmets[i] = Part("Helmet_" + (GlobalDefines.SPECIES)i, model);
            character._speedors[i] = Part("Speedor_" + (GlobalDefines.SPECIES)i, model);
        }

        GameObject camera = SceneObject("Camera", vehicle.transform, new Vector3(0f, 3f, -6f));
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        GameObject sound = SceneObject("EngineSound", vehicle.transform, Vector3.zero);
        sound.AddComponent<AudioSource>().loop = true;
        return vehicle;
    }

    // The finish line's DuelController: its trigger tells it the player has entered.
    static GameObject DuelControllerPrefab()
    {
        GameObject prefab = EngineHost.CreatePrefab("DuelController");
        DuelController duel = prefab.AddComponent<DuelController>();
        duel._winCutscenePrefabs = new[] { CutscenePrefab("Cutscene_Win") };
        duel._looseCutscenePrefabs = new[] { CutscenePrefab("Cutscene_Lose") };
        Box(prefab, new Vector3(60f, 10f, 4f));
        SignalSender signals = prefab.AddComponent<SendSignalsOnTrigger>().signals;
        signals.onlyOnce = true;
        ReceiverItem receiver = new ReceiverItem();
        receiver.receiver = prefab;
        receiver.action = "OnPlayerEnter";
        signals.receivers = new[] { receiver };
        return prefab;
    }

    static GameObject CutscenePrefab(string name)
    {
        GameObject prefab = EngineHost.CreatePrefab(name);
        prefab.AddComponent<Animation>();
        prefab.AddComponent<CutsceneHandler>();
        prefab.AddComponent<CutsceneClip>().length = CUTSCENE_LENGTH;
        return prefab;
    }

    // The assets scripts load by path: the stud that crashes drop, and the riders' materials.
    static void RegisterLevelAssets()
    {
        EngineHost.RegisterAsset("Pickups/StudGold", MakePickup("Pickups/StudGold", GlobalDefines.PICKUP_TYPE.STUD, 100).gameObject);
        for (int i = 0; i < (int)GlobalDefines.CHARACTERS.NUM_CHARACTERS; i++)
        {
            RegisterMaterial("Characters/" + GlobalDefines.NameString(i));
            RegisterMaterial("Speedors/" + GlobalDefines.NameString(i));
        }
        RegisterMaterial("Characters/Wings_Eagle");
        RegisterMaterial("Characters/Wings_Raven");
    }

    static void RegisterMaterial(string path)
    {
        Material material = new Material(Shader.Find("Diffuse"));
        material.name = path;
        EngineHost.RegisterAsset(path, material);
    }

    static Pickup MakePickup(string name, GlobalDefines.PICKUP_TYPE type, int units)
    {
        GameObject prefab = EngineHost.CreatePrefab(name);
        prefab.AddComponent<MeshRenderer>();
        SphereCollider collider = prefab.AddComponent<SphereCollider>();
        collider.isTrigger = true;
        collider.radius = 1f;
        Pickup pickup = prefab.AddComponent<Pickup>();
        pickup._pType = type;
        pickup._numUnitsToGive = units;
        return pickup;
    }

    static GameObject Part(string name, GameObject model)
    {
        GameObject part = SceneObject(name, model.transform, Vector3.zero);
        part.AddComponent<MeshRenderer>();
        return part;
    }

    static void Box(GameObject go, Vector3 size)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = true;
    }

    // A root is made inactive, so that the scripts under it wake (Awake) once the scene has set
    // their fields.
    static GameObject SceneObject(string name, Transform parent, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.SetActive(parent != null);
        go.transform.parent = parent;
        go.transform.position = position;
        return go;
    }

    // Private inspector ([SerializeField]) fields, as the scene sets them.
    static void SetField(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}

/// <summary>
/// Stands in for a cutscene's animation clip, which is missing art: blank and length seconds long,
/// its end event calls OnCutsceneComplete on the cutscene.
/// </summary>
public class CutsceneClip : MonoBehaviour
{
    public float length;

    System.Collections.IEnumerator Start()
    {
        yield return new WaitForSeconds(length);
        SendMessage("OnCutsceneComplete");
    }
}
