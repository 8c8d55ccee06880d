/*
 * Draws an OnGUI overlay on each GUI pass: a toggle that shows or hides the key list, a button
 * that calls _player.InstanPlayers while totalPlayer is below 20, and a label with totalPlayer.
 */
using UnityEngine;

public class ControlsGUI : MonoBehaviour
{
	public InstanPlayer _player;
	public int totalPlayer=1;

    bool showGUI = true;
    void OnGUI()
    {
        showGUI = GUI.Toggle(new Rect(10, 10, 400, 20), showGUI, "Show input settings");
        
        if (showGUI)
        {
            GUI.Label(new Rect(20, 80, 400, Screen.height), "  ArrowKey Up/W  : Forward\n  ArrowKey Left/A  : Left Turn\n  ArrowKey Down/S  : Backward\n  ArrowKey Right/D  : Right Turn\n\n  Space  : Special Attack\n  X  : Use Sword\n  Z  : Kick\n  Q  : Next Weapon"); 
			
			if(GUI.Button(new Rect(Screen.width-200,0,200,50),"Spawn more character"))
			{
			
				if(totalPlayer>=20)
				{
					return;
				}
				
				_player.InstanPlayers();
			}
			
			GUI.Label(new Rect(Screen.width-200,80,400,50),"TotalPlayer = "+totalPlayer);
			
        }
    }
}
