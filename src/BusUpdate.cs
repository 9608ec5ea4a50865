/*
 * At scene start, enables one of two buses according to the saved bus choice, points the minimap
 * and the vehicle manager at it, applies its saved paint, tyre and horn choices, and moves it to
 * the spawn point for the saved level. Awake hides both buses first, then the chosen branch
 * enables one and calls that bus's customisation method.
 */
using UnityEngine;

public class BusUpdate : MonoBehaviour
{
    public Transform[] spawn_pt;
   public GameObject veh_manager;
   public GameObject target_map; 
   public GameObject[] buses;
    


    public MeshRenderer Bus_1_mesh;
    public MeshRenderer[] Bus1_tyres;
    public MeshRenderer Bus_2_mesh;
    public MeshRenderer[] Bus2_tyres;


    public Material[] Bus1_mats;
    public Material[] Bus_tyre_mats;
    
    
    public Material[] Bus2_mats;
    public AudioSource Bus1_horn;
    public AudioClip[] horns;
    public AudioSource Bus2_horn;


void Awake(){
closeall();
    // Any saved value other than 0 selects the second bus, and a missing key reads as 0, so the
    // first bus is the default.
    if (PlayerPrefs.GetInt(Constants.current_bus) == 0)
        {
            buses[0].SetActive(true);
         target_map.GetComponent<bl_MiniMap>().m_Target = buses[0];
         // Overwriting slot 0 hands driving control to whichever bus is active.
         veh_manager.GetComponent<EVP.VehicleManager>().vehicles[0] = buses[0].GetComponent<EVP.VehicleController>();
            bus1_update();
                // The saved level number is used directly as an index into spawn_pt, so it must
                // stay within that array.
                int l = PlayerPrefs.GetInt(Constants.current_lvl);
                buses[0].transform.position = spawn_pt[l].position;
                buses[0].transform.rotation = spawn_pt[l].rotation;
        }
     else
        {      
              buses[1].SetActive(true);
            target_map.GetComponent<bl_MiniMap>().m_Target = buses[1];
         veh_manager.GetComponent<EVP.VehicleManager>().vehicles[0] = buses[1].GetComponent<EVP.VehicleController>();          
        bus2_update();
                int l = PlayerPrefs.GetInt(Constants.current_lvl);
                buses[1].transform.position = spawn_pt[l].position;           
                buses[1].transform.rotation = spawn_pt[l].rotation;
               
        }       
}

/// <summary>
/// Both buses start hidden so that only the selected one ends up active.
/// </summary>
void closeall(){
    buses[0].SetActive(false);
    buses[1].SetActive(false);
}



void bus1_update(){

    

    int bus1_color= PlayerPrefs.GetInt(Constants.curnt_color1);
    int bus1_tyre= PlayerPrefs.GetInt(Constants.curnt_tyre1);
    int bus1_horn= PlayerPrefs.GetInt(Constants.curnt_horn1);

    // Only material slot 1 receives the chosen paint; the saved indexes must fall within
    // Bus1_mats, Bus_tyre_mats and horns.
    Bus_1_mesh.materials[1].CopyPropertiesFromMaterial(Bus1_mats[bus1_color]);
    for (int i=0;i<Bus1_tyres.Length;i++){
        Bus1_tyres[i].material=Bus_tyre_mats[bus1_tyre];
    }
    Bus1_horn.clip=horns[bus1_horn];
}

void bus2_update(){
    int bus2_color= PlayerPrefs.GetInt(Constants.curnt_color2);
    int bus2_tyre= PlayerPrefs.GetInt(Constants.curnt_tyre2);
    int bus2_horn= PlayerPrefs.GetInt(Constants.curnt_horn2);

        print("===== "+bus2_color+bus2_tyre+bus2_horn);
    // On the second bus the paint goes to material slot 3 instead.
    Bus_2_mesh.materials[3].CopyPropertiesFromMaterial(Bus2_mats[bus2_color]);
    for (int i=0;i<Bus2_tyres.Length;i++){
        Bus2_tyres[i].material=Bus_tyre_mats[bus2_tyre];
    }        
    Bus2_horn.clip=horns[bus2_horn];
}




}
