/*
 * Switches tabs by GameObject name: ChangeTab colours the matching tab with tabSel and every other
 * tab with tabNotSel, and activates only the sub-panels whose names match. Start selects the first
 * tab.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_MenuTabSystem : MonoBehaviour
{
    public GameObject subMenu;
    public GameObject[] tabs;
    public GameObject[] subPanels;

    public Color tabSel;
    public Color tabNotSel;

    public void Start()
    {
        ChangeTab(tabs[0]);
    }

    public void ChangeTab(GameObject tabChose)
    {
        string _tabName = tabChose.name;

        foreach(GameObject tab in tabs)
        {
            if(tab.name != tabChose.name)
            {
                tab.GetComponent<Image>().color = tabNotSel;
            }else{
                tab.GetComponent<Image>().color = tabSel;
            }
        }
        foreach(GameObject panel in subPanels)
        {
            if(panel.name != _tabName)
            {
                panel.SetActive(false);
            }else{
                panel.SetActive(true);
            }
        }
        
    }   
}
