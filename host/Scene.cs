/*
 * Builds the scenes as plain GameObjects: Build lays out the game's managers, cameras, canvas,
 * points, regions and machines in one pass, and BuildDemo the demo's two bars. Every point and
 * prefab lands on the z = 0 plane through Point or Spawn, with prefabs read from
 * Resources/Prefabs. Set writes a non-public field by reflection.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MilkTea.Host
{
    /// <summary>
    /// The game scene, made in code as the Unity scene file would hold it: cameras, Canvas, EventSystem,
    /// the loading image, the managers, the regions, rating board, doll, car stops and the nine machines.
    /// GameManager comes first: its Awake initialises the other managers.
    /// </summary>
    public static class Scene
    {
        public static void Build()
        {
            // GameManager, DollSystem and QuestSystem share one object, and the two systems are
            // reached only through GameManager's fields.
            var game = new GameObject("GameManager");
            var gameManager = game.AddComponent<GameManager>();
            gameManager.dollSystem = game.AddComponent<DollSystem>();
            gameManager.questSystem = game.AddComponent<QuestSystem>();

            // Tagged MainCamera, the tag Unity's Camera.main looks up; the second camera has no
            // tag.
            var main = new GameObject("Main Camera") { tag = "MainCamera" };
            main.AddComponent<Camera>();
            // At z -10 it sits in front of the z = 0 plane on which every point, region and prefab
            // below is placed.
            main.transform.position = new Vector3(0, 0, -10);
            gameManager.secCame = new GameObject("Second Camera").AddComponent<Camera>();

            var canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            var loading = new GameObject("Loading");
            loading.transform.SetParent(canvas.transform, false);
            // The loading image sits under the Canvas and goes into GameManager's non-public image
            // field; Set throws if no such instance field exists.
            Set(gameManager, "image", loading.AddComponent<Image>());

            new GameObject("UIManager").AddComponent<UIManager>();
            var milkTea = new GameObject("MilkTeaManager");
            var makeSystem = milkTea.AddComponent<HandMakeSystem>();
            makeSystem.particle = milkTea.AddComponent<ParticleSystem>();
            makeSystem.material = new Material();
            milkTea.AddComponent<MilkTeaManager>().makeSystem = makeSystem;

            var customers = new GameObject("CustomerManager").AddComponent<CustomerManager>();
            customers.carPrefab = Resources.Load<TravelCar>("Prefabs/TravelCar");
            customers.carTrans = new GameObject("Cars").transform;
            // A car only drives down: spawn, stops 2, 1, 0 and the exit stand on one vertical line.
            customers.carStartPosTrans = Point("Car Spawn", 7, 11);
            // Array index equals the stop's number, y rising by 2 from stop 0 at (7, 5) to stop 2
            // at (7, 9).
            customers.carPosTrans = new[] { Point("Car Stop 0", 7, 5), Point("Car Stop 1", 7, 7), Point("Car Stop 2", 7, 9) };
            customers.carOutPosTrans = Point("Car Exit", 7, 1);
            // The travel customer appears at (6, 5), one unit left of stop 0.
            customers.customerPositionTrans = Point("Travel Customer Spawn", 6, 5);

            new GameObject("StaffManager").AddComponent<StaffManager>();
            new GameObject("MapManager").AddComponent<MapManager>();
            var sound = new GameObject("SoundManager");
            sound.AddComponent<AudioSource>();
            var soundManager = sound.AddComponent<SoundManager>();
            // The first AudioSource stays unassigned; effectSource and UISource each get a
            // separate one on the same object.
            soundManager.effectSource = sound.AddComponent<AudioSource>();
            soundManager.UISource = sound.AddComponent<AudioSource>();
            new GameObject("ADManager").AddComponent<ADManager>();

            // Each box is centred on its point: the queue covers x -5.25 to 5.25 and y -5 to -1,
            // the pass strip x -11 to 11 and y -9 to -7.
            Region("Queue Region", 0, -3, 10.5f, 4);
            Region("Pass Region", 0, -8, 22, 2);
            Spawn("RatingBoard", 4, 7);
            gameManager.dollSystem.doll = Spawn("Doll", -4, 7).GetComponent<DollUnit>();

            for (int type = 1; type <= 6; type++)
            {
                // Types 1 to 6 get data ids 101, 201 … 601 and x -5, -3.3, -1.6, 0.1, 1.8, 3.5,
                // all at y 2.
                Machine("IngredientMachine", $"Ingredient Machine {type}", type * 100 + 1, -5 + 1.7f * (type - 1), 2);
            }
            // Both milk tea machines load the same record 701 and differ only in name and x.
            Machine("MilkTeaMachine", "Milk Tea Machine 1", 701, -3, -0.5f);
            Machine("MilkTeaMachine", "Milk Tea Machine 2", 701, 0, -0.5f);
            Machine("Storage", "Storage", 801, 3, -0.5f);
        }

        /// <summary>The progress bar demo's scene: Demo and its two bars.</summary>
        public static void BuildDemo()
        {
            var demo = new GameObject("Demo").AddComponent<Demo>();
            demo.Pb = demo.gameObject.AddComponent<ProgressBar>();
            demo.PbC = demo.gameObject.AddComponent<ProgressBarCircle>();
        }

        static Transform Point(string name, float x, float y)
        {
            var point = new GameObject(name).transform;
            point.position = new Vector3(x, y, 0);
            return point;
        }

        static void Region(string name, float x, float y, float width, float height)
        {
            Point(name, x, y).gameObject.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        }

        static GameObject Spawn(string prefab, float x, float y)
        {
            return Object.Instantiate(Resources.Load<GameObject>("Prefabs/" + prefab), new Vector3(x, y, 0), Quaternion.identity);
        }

        static void Machine(string prefab, string name, int machineDataId, float x, float y)
        {
            var machine = Spawn(prefab, x, y);
            machine.name = name;
            // The record comes from Resources at Data/MachineData/<id>.
            machine.GetComponent<Machine>().MachineData = Assets.LoadData<MachineData>(machineDataId);
        }

        /// <summary>Sets a serialized private field, as the scene file does.</summary>
        static void Set(object target, string field, object value)
        {
            // GetField with Instance | NonPublic finds private fields declared on the target's own
            // type, not those private to a base class.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
