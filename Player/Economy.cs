// Trading and talking: the colonial hub's automated trading station, a general goods shop (PLShop_General, a trader
// whose wares the level's encounter sets up) that the crew hails from the ship's comms (PLHailTarget_CustomGeneralShop:
// "Browse Goods" opens the item shop menu on it), seen by the sensors under its name; and the mission a dialogue starts
// (PLServer.AttemptStartMissionOfTypeID instantiates it over the network).
using UnityEngine.StandIn;

namespace Player
{
    public static partial class Scenes
    {
        // The station's scene view id in the colonial hub level.
        const int TradingStationViewID = 1;

        static void RegisterEconomy()
        {
            NetworkPrefab("NetworkPrefabs/Missions/BasicMission", typeof(PLMissionBase));
        }

        static void BuildTradingStation()
        {
            var station = Obj("AutomatedTradingStation", typeof(PhotonView), typeof(PLSensorObject), typeof(PLShop_General), typeof(PLHailTarget_CustomGeneralShop));
            station.GetComponent<PhotonView>().viewID = TradingStationViewID;
            var shop = station.GetComponent<PLShop_General>();
            shop.MySensorObject = station.GetComponent<PLSensorObject>();
            var hail = station.GetComponent<PLHailTarget_CustomGeneralShop>();
            hail.MyShop = shop;
            hail.SensorObject = shop.MySensorObject;
        }
    }
}
