// In person: the dialogue menu's choices (a button per line the crewman may say, wired to the choice), a resident of
// the colonial hub's station to talk to, a shield generator, scrap, a battery and a heal grenade launcher left lying
// there, a battery input, a neural rewriter and its lift's trigger volume (the station is the hub level's teleporter
// location, which a teleport lands on and whose teleporter screen beams the crew back aboard, and its planet root,
// whose pickups the level's encounter lists), and aboard every crew's ship the pilot's seat, the captain's chair, the
// class lockers in a row along the port side of the systems' room (each a box collider with its door drawn) and the
// liar's dice table: the seats around it in the ship's interior, its dice drawn with their two materials (the body and
// the pips the table tints), its states and score rows, its buttons wired to the table's bidding.
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        // The dialogue menu's choice prefab: a button captioned with the line (left) and a note (right) that says it.
        static void DialogueChoices(PLDialogueMenu menu)
        {
            var prefab = menu.ChoicePrefabActor;
            Add(prefab, typeof(RectTransform), typeof(Image), typeof(Button), typeof(PLDialogueChoiceActor));
            Wiring.AddPersistentListener(prefab.GetComponent<Button>().onClick, prefab.GetComponent<PLDialogueChoiceActor>().OnClick);
        }

        // The battery input's scene view id in the colonial hub level.
        const int BatteryInputViewID = 3;
        // The bearing of the station's teleporter screen from its target, clear of the ways to what lies round it.
        const float TeleporterScreenBearing = 157.5f;

        // The colonial hub's station, the level's teleporter location with its target and, behind the target's right
        // between the battery input and the neural rewriter, its teleporter screen; a resident of the hub standing five
        // paces ahead of the target, a shield generator to pick up five paces to its right and scrap five paces to its left;
        // five paces behind it a battery input, with a battery lying to its left and a neural rewriter to its right. The
        // station stands 1000 m below the level's origin, clear of the crew's ship, which comes into the level there
        // (PLPersistantEncounterInstance.GetPlayerStartLoc), and of its interior 400 m below that (PLShipInfo.SetupInteriorPosition).
        static void HubResident()
        {
            var game = Built<PLGamePlanet>().gameObject;
            game.transform.position = new Vector3(0f, -1000f, 0f);
            Add(game, typeof(PLTeleportationLocationInstance));
            var tli = game.GetComponent<PLTeleportationLocationInstance>();
            Teleporter(tli, "Colonial Hub Station");
            TeleporterScreen(game, tli, TeleporterScreenBearing);
            var resident = Child(game, "Resident", typeof(PLDialogueActorInstance)).GetComponent<PLDialogueActorInstance>();
            resident.transform.localPosition = new Vector3(0f, 0f, 5f);
            resident.ActorName = "ColonialHubResident";
            resident.DisplayName = "Hub Resident";
            var root = game.GetComponent<PLGamePlanet>().PlanetRoot;
            var pickup = Child(root, "ShieldGenerator", typeof(PLPickupComponent)).GetComponent<PLPickupComponent>();
            pickup.transform.localPosition = new Vector3(5f, 0f, 0f);
            pickup.ItemType = ESlotType.E_COMP_SHLD;
            var scrap = Child(root, "Scrap", typeof(PLPickupComponent)).GetComponent<PLPickupComponent>();
            scrap.transform.localPosition = new Vector3(-5f, 0f, 0f);
            scrap.ItemType = ESlotType.E_COMP_SCRAP;
            var battery = Child(root, "Battery", typeof(PLPickupObject)).GetComponent<PLPickupObject>();
            battery.transform.localPosition = new Vector3(-5f, 0f, -5f);
            battery.ItemType = EPawnItemType.E_BATTERY;
            var input = Child(game, "BatteryInput", typeof(PhotonView), typeof(PLBatteryInput));
            input.transform.localPosition = new Vector3(0f, 0f, -5f);
            input.GetComponent<PhotonView>().viewID = BatteryInputViewID;
            Child(game, "NeuralRewriter", typeof(PLNeuralRewriter)).transform.localPosition = new Vector3(5f, 0f, -5f);
            // A heal grenade launcher lies in the far left corner, and five paces right and ahead the station's lift, whose
            // volume makes the lift the base of a pawn standing in it (PLBaseTransformVolume: a trigger).
            var launcher = Child(root, "HealGrenadeLauncher", typeof(PLPickupObject)).GetComponent<PLPickupObject>();
            launcher.transform.localPosition = new Vector3(-8f, 0f, 8f);
            launcher.ItemType = EPawnItemType.E_HEAL_GRENADE;
            var lift = Child(game, "LiftVolume", typeof(BoxCollider), typeof(PLBaseTransformVolume));
            lift.transform.localPosition = new Vector3(5f, 0f, 5f);
            lift.GetComponent<BoxCollider>().isTrigger = true;
            lift.GetComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
            Floor(game, game.transform.position - new Vector3(10f, StandHeight, 10f), game.transform.position + new Vector3(10f, -StandHeight, 10f));
        }

        // The crew spawns in its ship's interior (which the ship moves away from its exterior, PLShipInfo.SetupInteriorPosition),
        // within reach of the dice table (PLShipInfo.CreateDiceGame puts it at the interior's LiarsDiceRoot, three paces ahead,
        // with a seat per class around it); the captain's chair stands four paces behind the pilot's seat, and the
        // piloting HUD shows to the captain seated in it. The table's parts:
        // six faces, a player's five dice and where they roll, the bid die, the four states of a round, a score row per seat,
        // the bid and challenge buttons.
        static void InPersonAboard(PLLiarsDiceGame dice)
        {
            foreach (var type in StartingShipClasses.Keys)
            {
                var ship = ((GameObject)Resources.Load("NetworkPrefabs/" + PLPersistantEncounterInstance.GetPrefabNameForShipType(type))).GetComponent<PLShipInfo>();
                var interior = ship.InteriorStatic;
                foreach (GameObject spawner in ship.Spawners) spawner.transform.SetParent(interior.transform, false);
                // The captain's chair aft of the screens' ring, where it opens (out of reach of the hold aft of it, Ship.cs), and
                // four paces to port of it the pilot's seat, facing port, the chair behind it.
                ship.CaptainsChairPivot.SetParent(interior.transform, false);
                ship.CaptainsChairPivot.localPosition = new Vector3(0f, 0f, -4f);
                var pilotSeat = ship.PilotingSystem.ActivationPoint;
                pilotSeat.SetParent(interior.transform, false);
                pilotSeat.localPosition = ship.CaptainsChairPivot.localPosition + new Vector3(-4f, 0f, 0f);
                pilotSeat.localRotation = Quaternion.LookRotation(Vector3.left);
                ship.PilotingHUD = Child(ship.gameObject, "PilotingHUD", typeof(PLPilotingHUD)).GetComponent<PLPilotingHUD>();
                ClassLockers(interior);
                var root = Child(interior, "LiarsDiceRoot").transform;
                root.localPosition = new Vector3(0f, 0f, 3f);
                for (int i = 0; i < Classes; i++)
                {
                    var seat = Child(interior, "SitRef " + (i + 1)).transform;
                    seat.localPosition = root.localPosition + Quaternion.Euler(0f, 72f * i, 0f) * new Vector3(0f, 0f, -1.2f);
                    seat.localRotation = Quaternion.LookRotation(root.localPosition - seat.localPosition);
                }
            }
            dice.Face_Rotation_EulerAngles = new[] { Vector3.zero, new Vector3(90f, 0f, 0f), new Vector3(0f, 0f, 90f), new Vector3(0f, 0f, -90f), new Vector3(-90f, 0f, 0f), new Vector3(180f, 0f, 0f) };
            Die(dice.DicePrefab);
            Die(dice.MyBetDiceTransform.gameObject);
            dice.MyDiceTransforms = Enumerable.Range(0, 5).Select(i => Die(Child(dice.gameObject, "MyDice" + i)).transform).ToArray();
            dice.MyDiceRollTransforms = Placeholders.Many<Transform>(5, "MyDiceRoll", dice);
            dice.States = Placeholders.Many<GameObject>(4, "State", dice);
            dice.PlayerNames = Placeholders.Many<Text>(Classes, "PlayerName", dice);
            dice.PlayerWins = Placeholders.Many<Text>(Classes, "PlayerWins", dice);
            dice.PlayerWins_PS = Placeholders.Many<ParticleSystem>(Classes, "PlayerWinsPS", dice);
            WirePrefab(dice.PreviewCountButtonImage_Up, dice.RaiseDieCount_Up);
            WirePrefab(dice.PreviewCountButtonImage_Down, dice.RaiseDieCount_Down);
            WirePrefab(dice.PreviewFaceButtonImage_Up, dice.RaiseDieFace_Up);
            WirePrefab(dice.PreviewFaceButtonImage_Down, dice.RaiseDieFace_Down);
            WirePrefab(dice.RaiseButtonImage, dice.SendRaiseMessage);
            WirePrefab(dice.CallBluffButtonImage, dice.SendCallBluffMessage);
        }

        // A locker per class (PLShipInfo finds them in its interior), in a row along the port side of the systems' room, wide
        // of its ways (on the middle line a locker would bar the walk to the turret stations), the captain's aft, each
        // facing starboard: its base a box collider behind where one stands to use it, its door drawn (the locker swings it).
        static void ClassLockers(GameObject interior)
        {
            for (int i = 0; i < Classes; i++)
            {
                var locker = Child(interior, "ClassLocker" + i, typeof(BoxCollider), typeof(PLLocker)).GetComponent<PLLocker>();
                locker.transform.localPosition = new Vector3(-12f, 0f, 8f + 2f * i);
                locker.transform.localRotation = Quaternion.LookRotation(Vector3.right);
                locker.ClassID = i;
                locker.Base = locker.GetComponent<BoxCollider>();
                locker.Base.center = new Vector3(0f, 1f, -0.3f);
                locker.Base.size = new Vector3(1f, 2f, 0.4f);
                locker.Door = Drawn(Child(locker.gameObject, "Door")).GetComponent<MeshRenderer>();
            }
        }

        // A die, drawn with its body and its pips.
        static GameObject Die(GameObject go)
        {
            var renderer = Drawn(go).GetComponent<MeshRenderer>();
            renderer.sharedMaterials = new[] { renderer.sharedMaterial, (Material)Placeholders.Make(typeof(Material), go.name + "Pips") };
            return go;
        }

        // A button of a prefab on the image, wired to the handler (a persistent call, which each copy of the prefab makes on
        // its own copy of the handler's object).
        static void WirePrefab(Image image, UnityAction handler)
        {
            Add(image.gameObject, typeof(Button));
            Wiring.AddPersistentListener(image.GetComponent<Button>().onClick, handler);
        }
    }
}
