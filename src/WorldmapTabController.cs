/*
 * Map tab whose activation turns its whole GameObject on or off; it reports BrandNewUI.Map as its
 * tab type.
 */
using UnityEngine;

public class WorldmapTabController : MonoBehaviour, ITabController
{
  [SerializeField] private string _tabNameID;

  public string Name { get { return _tabNameID.T().ToUpper(); } }
  public TabType TabType { get { return BrandNewUI.Map; } }

  public void SetActive(bool active)
  {
    gameObject.SetActive(active);
  }

  private void Awake()
  {
    // Hidden as soon as it loads, until activated through SetActive.
    SetActive(false);
  }
}
