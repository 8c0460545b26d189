using UnityEngine;

public class DeckController : MonoBehaviour
{
    public GameObject card;  //card prefab
    private GameObject clone;// instance of card object
    public Sprite[] suitSprites; //Sprites array of suits
    public Sprite[] rankSprites; //Sprites array of rank
    public Sprite cardFace;      //Sprite: the face of the card
    public Sprite cardBack;      //Sprites of back of the card

    //Create the given number of 52 cards decks, each of 26 red cards and 26 black cards
    public void CreateDeck(int decks = 1)
    {
        // The first two suits get the red colour and the last two black, matching the s > 1 check
        // below; suitSprites must follow this same order.
        string[] suits = { "H", "D", "S", "C" };
        string[] rank = { "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "A" };
        Color color = new Color(0.639f, 0.008f, 0.008f);

        for (int i = 0; i < decks; i++) //all decks jointed in one
        {
            for (int s = 0; s < suitSprites.Length; s++)
            {
                for (int v = 0; v < rankSprites.Length; v++)
                {
                    clone = Instantiate(card, this.gameObject.transform);
                    clone.name = suits[s] + "-" + rank[v];
                    if(s > 1) {
                        clone.GetComponentsInChildren<SpriteRenderer>()[2].color = Color.black;
                        clone.GetComponentsInChildren<SpriteRenderer>()[3].color = Color.black;
                    }
                    else {
                        clone.GetComponentsInChildren<SpriteRenderer>()[2].color = color;
                        clone.GetComponentsInChildren<SpriteRenderer>()[3].color = color;
                    }
                        
                    clone.GetComponentsInChildren<SpriteRenderer>()[0].sprite = cardBack;
                    clone.GetComponentsInChildren<SpriteRenderer>()[1].sprite = suitSprites[s];
                    clone.GetComponentsInChildren<SpriteRenderer>()[2].sprite = rankSprites[v];
                    clone.GetComponentsInChildren<SpriteRenderer>()[3].sprite = rankSprites[v];
                    clone.GetComponent<CardController>().cardRank = rank[v];
                    clone.GetComponent<CardController>().cardSuit = suits[s];
                    // Index v maps to rank: 0 to 8 are 2 to 10 worth v + 2, 9 to 11 are face cards
                    // worth 10, and 12 is the ace worth 11.
                    if(v < 9) {
                        clone.GetComponent<CardController>().cardValue = v + 2;
                    }
                    else if(v > 8 && v < 12) {
                        clone.GetComponent<CardController>().cardValue = 10;
                    }
                    else { 
                        clone.GetComponent<CardController>().cardValue = 11;
                    }

                }
            }
        }    
    }
    
    //Shuffle deck. Random sibling index shows order of cards gameobject = cards. 
    public void ShuffleDeck()
    {
        int max = transform.childCount;
        for (int i = 0; i < max; i++)
        {
            // Each card is moved to a random sibling index in turn.
            int rnd = Random.Range(0, max);
            transform.GetChild(i).SetSiblingIndex(rnd);
        }
        // Setting each child to its current index does not change the order.
        for (int i = 0; i < max; i++)
        {
            transform.GetChild(i).SetSiblingIndex(i);
        }
    }
}
