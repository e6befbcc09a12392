/*
 * Equipment tab whose activation turns its whole GameObject on or off; it reports
 * BrandNewUI.Equipment as its tab type.
 */
using UnityEngine;

public class EquipmentTabController : MonoBehaviour, ITabController
{
  [SerializeField] private string _tabNameID;

  public string Name { get { return _tabNameID.T().ToUpper(); } }
  public TabType TabType { get { return BrandNewUI.Equipment; } }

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
