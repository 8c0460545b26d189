using UnityEngine;


public class PositionController : MonoBehaviour
{
    private int bet;    //bet amount in position
    private int score;  //player points in position
    private BlackJackGameController blackJackGameController; //BlackJackGameController object reference
    private CardController[] cards; //CardController object reference

    //score
    public int Score
    {
        get { return score; }
    }
    //bet
    public int Bet
    {
        get { return bet; }
        set { bet = value; }
    }

    //reference to BlackJackGameController script
    private void Awake()
    {
        blackJackGameController = FindObjectOfType<BlackJackGameController>();
    }

    //Count player points
    public int CountScore()
    {
        // Aces count 11 first; when a card would push the total over 21 and an ace counted as 11
        // is held, 10 is taken off per such ace until the card fits, once for each ace at most.
        score = 0;
        int acecounter = 0;
        cards = gameObject.GetComponentsInChildren<CardController>();
        foreach (CardController card in cards)
        {
            int points = card.cardValue;
            if(card.cardRank == "A") { acecounter += 1; }
            // With A, 9, 5 the score goes 11, 20, then 25 reduced to 15.
            while(acecounter > 0 && points + score > 21) { score -= 10; acecounter -= 1; }
            score += points;
        }
        return score;
    }

    //Display player points in parent sprite renderer.
    public void DisplayScore(int score = 0)
    {
        // Passing 0 or no score shows the stored score instead.
        if(score == 0) {score = this.score; }
        if (gameObject.transform.GetChild(0).childCount > 0)
        {
            SpriteRenderer indicator = gameObject.transform.GetChild(1).GetChild(0).GetComponent<SpriteRenderer>();
            indicator.transform.parent.gameObject.SetActive(true);
            // While the second card is face down only the first card's value shows, with sprite 31
            // for a single ace.
            if (cards.Length == 2 && cards[1].IsFliped == false)
            {
                if (cards[0].cardRank == "A")
                {
                    indicator.sprite = blackJackGameController.scoreSprites[31];
                }
                else
                {
                    indicator.sprite = blackJackGameController.scoreSprites[cards[0].cardValue];
                }
            }
            else if (score > 0 && score <= 30)
            {
                indicator.sprite = blackJackGameController.scoreSprites[score];
            }

            // With split hands the current hand's indicator is full size and the others shrink;
            // CurrentPosition counts from 1, so the sibling index is one less.
            if (gameObject.transform.parent.name == "Player" && gameObject.transform.parent.childCount > 2)
            {
                if (gameObject.transform.GetSiblingIndex() == blackJackGameController.CurrentPosition - 1)
                {
                    indicator.gameObject.transform.parent.localScale = new Vector3(1f, 1f, 1f);
                }
                else
                {
                    indicator.gameObject.transform.parent.localScale = new Vector3(0.8f, 0.8f, 1f);
                }
            }
        }
    }
}
