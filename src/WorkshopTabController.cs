/*
 * Workshop tab whose activation turns its whole GameObject on or off; it reports
 * BrandNewUI.Workshop as its tab type.
 */
using UnityEngine;

public class WorkshopTabController : MonoBehaviour, ITabController
{
  [SerializeField] private string _tabNameID;

  /// <summary>
  /// Display name is the serialized ID passed through T(), then upper-cased.
  /// </summary>
  public string Name { get { return _tabNameID.T().ToUpper(); } }
  public TabType TabType { get { return BrandNewUI.Workshop; } }

  public void SetActive(bool active)
  {
    gameObject.SetActive(active);
  }

  private void Awake()
  {
    SetActive(false);
  }
}
