/*
 * Sets up a networked player in Start. For the local player it turns on input, building and
 * inventory, registers the player as Player.local, and initialises the GUI and weather. For a
 * remote player it calls Fix(true) and names the object after its net id. It can also show a name
 * label briefly and refill four stats, and it syncs no state of its own.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;

public class PlayerPicker : NetworkBehaviour
{
	[SerializeField] TextMesh playerName;

	string plName;

	[SerializeField]
	Player player;
	[SerializeField]
	PlayerKeyboardInput keyboardNavigation;


	[SerializeField]
	string localPlayerName = "LocalPlayer";
	
	[SerializeField]
	string otherPlayersName = "mPlayerNomber";


	public void SetTextName(string p_Name)
	{
		plName = p_Name;
		playerName.text = p_Name;
	}

	StatType[] statsTypes = new StatType[] { StatType.Health, StatType.Stamina, StatType.Satiety, StatType.Warm }; 

	void Awake()
	{
		player = GetComponent<Player>();
		keyboardNavigation = GetComponent<PlayerKeyboardInput>();
	}

	void Start()
	{
		// Without a MultiplayerManager none of this setup runs, and the components keep their
		// scene state.
		if (!MultiplayerManager.instance)
			return;

		Debug.Log("is Server: " + isServer + ", is Client: " + isClient + ", is Local: " + isLocalPlayer);
		keyboardNavigation.enabled = isLocalPlayer;
		player.builder.enabled = isLocalPlayer;
		player.inventory.enabled = isLocalPlayer;

        if (isLocalPlayer) 
        {
            Player.local = this.player;
			gameObject.name = localPlayerName;
            player.Create(PlayerCharacter.None);
            GUICanvasSoul.Instance.Init(gameObject);
            WeatherController.instance.Init(player);

        } 
        else 
        {
            player.Fix(true);
			gameObject.name = otherPlayersName + netId.Value;      
			player.Create(PlayerCharacter.None);
        }


		
	}

	public void RegenStats()
	{
		// Only the four types in statsTypes are set to 100.
		for(int i =0; i<statsTypes.Length;i++)
		{
			Stat stat = player.Get(statsTypes[i]);
			stat.value = 100;
		}
	}


	public void ShowName()
	{
		// While the label is visible, a repeat call does nothing, so coroutines never overlap.
		if (playerName.gameObject.activeInHierarchy)
			return;
		StartCoroutine(showing());
	}


	System.Collections.IEnumerator showing()
	{
		playerName.gameObject.SetActive(true);
		playerName.text = plName;
		yield return new WaitForSeconds(3f); 
		playerName.gameObject.SetActive(false);
	}

	private void UNetVersion()
	{

	}
	public override bool OnSerialize(NetworkWriter writer, bool forceAll)
	{
		return false;
	}
	public override void OnDeserialize(NetworkReader reader, bool initialState)
	{
		
	}

}
