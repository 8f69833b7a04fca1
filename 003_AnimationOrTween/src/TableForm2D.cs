/*
 * A Form3D subclass that only adds references to a Table2D and to a list of charge table UI
 * elements.
 */
using SimpleJSON;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using DG.Tweening;
using HedgehogTeam.EasyTouch;

public class TableForm2D : Form3D
{
    public List<ChargeTableUI> ChargeTables;
    public Table2D table;
    
}
