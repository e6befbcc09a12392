/*
 * A main menu window that opens itself when it starts and needs no setup in Init.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NewBattleSystemHint : MainMenuWindow
{ 
    private void Start()
    {
        this.Open();
    }

    protected override void Init()
    {
        
    }
}
