using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Station window with one button per transit destination. Choosing one calls the cart to this
/// station and sets where it goes next; the lever aboard the cart starts the ride.
/// </summary>
public class TransitWindow : MonoBehaviour
{
	GUICanvasSoul canvassoul;

	/// <summary>
	/// Indexed by Destinations value.
	/// </summary>
	public Button[] destinationButtons;

	public string myID = "transit";

	private Destinations location;

	void Start()
	{
		canvassoul = GUICanvasSoul.Instance;
		canvassoul.closeWindowEvent += CloseWindow;
		canvassoul.moveBlocker = true;

		for (int i = 0; i < destinationButtons.Length; i++)
		{
			Destinations _destination = (Destinations)i;
			destinationButtons[i].onClick.AddListener(() => DestinationButton(_destination));
		}
	}

	/// <summary>
	/// Only active destinations other than this station can be chosen; Nowhere never can.
	/// </summary>
	public void SetLocation(Destinations _location)
	{
		location = _location;
		for (int i = 0; i < destinationButtons.Length; i++)
		{
			Destinations _destination = (Destinations)i;
			destinationButtons[i].interactable = _destination != location && _destination != Destinations.Nowhere
				&& TransitSystem.instance.isActive(_destination);
		}
	}

	public void DestinationButton(Destinations _destination)
	{
		BackgroundSound.instance.PlaySound("MouseClick");
		Transit transit = FindObjectOfType<Transit>();
		transit.SetDestination(location);
		transit.moveDestination = _destination;
		transit.CallCart();
		canvassoul.CloseWindow(myID);
	}

	public void CloseWindowButton()
	{
		BackgroundSound.instance.PlaySound("MouseClick");
		canvassoul.CloseWindow(myID);
	}

	public void CloseWindow(string _id)
	{
		if (_id == myID)
		{
			canvassoul.moveBlocker = false;
			Destroy(gameObject);
		}
	}

	void OnDestroy()
	{
		canvassoul.closeWindowEvent -= CloseWindow;
	}
}
