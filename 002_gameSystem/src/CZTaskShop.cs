/*
 * Closes the shop screen by turning the home cameras and audio listener back on, setting the menu
 * state to home, and destroying the shop's root object.
 */
using UnityEngine;
using UnityEngine.UI;

public class CZTaskShop : MonoBehaviour {
    public CZTaskShop()
    {
    }
	void Start () 
    {
	}
	
	void Update () 
    {
	}

 

    public void ClickBtnBack()
    {
        // If any of these named objects or children is not found, the chained call throws before
        // the menu state changes or the shop is destroyed.
        GameObject.Find("camera 1").GetComponent<Camera>().enabled = true;
        GameObject.Find("Directional light").transform.FindChild("MainCamera").GetComponent<Camera>().enabled = true;
        GameObject.Find("Directional light").transform.FindChild("MainCamera").GetComponent<AudioListener>().enabled = true;
        gameSystem.SetMenuState(gameSystem.EZ_MENU_STATE.MENU_HOME);
        Object.Destroy(GameObject.Find("Root_Shop"));
    }



}
