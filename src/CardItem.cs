using UnityEngine;

/// <summary>
/// A part of an openable card: id is the part's index in the controller's cardParts and in
/// ItemsDB.texts (1 and up); the card item's first child hands cardContoller to ItemsController.
/// </summary>
public class CardItem : MonoBehaviour
{
    public int id;
    public CardItemController cardContoller;
}
