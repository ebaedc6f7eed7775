/*
 * Fields shared by every battle object, including the owning tower and the kind used for hit
 * dispatch.
 */
using UnityEngine;

public class S_TowerObject : MonoBehaviour
{
    public int towerId;
    public ControlPanelType controlType;
    public TowerObjectType towerObjectType;
    public C_Tower controllerTower;
}
