/*
 * Keeps a card's rank, suit and value and whether it shows its face, and layers its four sprite
 * renderers by sorting order. SetOrder looks up and caches those renderers, so it must run before
 * FlipCard, which uses them without looking them up again.
 */
using UnityEngine;

public class CardController : MonoBehaviour
{
    public string cardRank;     //card rank
    public string cardSuit;     //card suit
    private int cardOrder;       //sorting order
    public int cardValue;       //card scoring point
    private bool isFliped;      //opened/close
    public Sprite cardFace;     //Sprite
    public Sprite cardBack;     //Sprite

    private SpriteRenderer cardSpriteRenderer;   //Card sprite renderer
    private SpriteRenderer suitSpriteRenderer;   //Suit sprite renderer
    private SpriteRenderer rankSpriteRendererTop;  //Top rank sprite renderer
    private SpriteRenderer rankSpriteRendererBottom; //Bottom rank sprite renderer
    
    //card order
    public int CardOrder
    {
        get { return cardOrder; }
    }
    //card fliped or not
    public bool IsFliped
    {
        get { return isFliped; }
    }

    //Flip Card
    public void FlipCard()
    {
        // Showing the face lifts the suit and rank sprites one step above the card body. Hiding it
        // drops them one step below, so the card back covers them.
        if (!isFliped) {
            cardSpriteRenderer.sprite = cardFace;
            suitSpriteRenderer.sortingOrder = cardOrder + 1;
            rankSpriteRendererTop.sortingOrder = cardOrder + 1;
            rankSpriteRendererBottom.sortingOrder = cardOrder + 1;
            isFliped = true;
        }
        else {
            cardSpriteRenderer.sprite = cardBack;
            suitSpriteRenderer.sortingOrder = cardOrder - 1;
            rankSpriteRendererTop.sortingOrder = cardOrder - 1;
            rankSpriteRendererBottom.sortingOrder = cardOrder - 1;
            isFliped = false;
        }
      

    }

    //Set sortingLayer order
    public void SetOrder(int order)
    {
        // Doubling leaves each card two sorting slots. Order 3 gives the body 6 and the symbols 5,
        // hidden behind it. A flip raises the symbols to 7, still below the next card's body at 8.
        order = order * 2;
        cardSpriteRenderer = gameObject.GetComponentsInChildren<SpriteRenderer>()[0];
        suitSpriteRenderer = gameObject.GetComponentsInChildren<SpriteRenderer>()[1];
        rankSpriteRendererTop  =  gameObject.GetComponentsInChildren<SpriteRenderer>()[2];
        rankSpriteRendererBottom =  gameObject.GetComponentsInChildren<SpriteRenderer>()[3];
        this.cardOrder = order;
        cardSpriteRenderer.sortingOrder = order;
        suitSpriteRenderer.sortingOrder = order - 1;
        rankSpriteRendererTop.sortingOrder = order - 1;
        rankSpriteRendererBottom.sortingOrder = order - 1;
    }
}
