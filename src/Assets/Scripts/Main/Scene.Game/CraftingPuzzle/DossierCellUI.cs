/*
 * Dossier page cell that uses CellUI's behaviour without changes.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DossierCellUI : CellUI
{
}
