using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BlackJackGameController : MonoBehaviour
{
    #region Variables
    private GameObject deckObj;     //object: card deck
    public GameObject tableObj;     //object: playing table
    public GameObject positionObj;  //object: position of player
    public GameObject betPanelObj;  //object: Bet panel (betting UI at the start of the game)

    public GameObject messageBoxObj;//object: shows result of current round

    public GameObject menuObj;      //menu UI object
    public GameObject menuButtonObj;//game UI menu object

    private GameObject player;      //object: player UI
    private GameObject dealer;      //object: dealer UI
    
    public Sprite[] scoreSprites;   //score UI (digits from 0 to 31)
    
    private PositionController[] positions; //all positions in game
    private DeckController deckController;  //object: deck controller script
    
    public Button hitButton;        //object: UI Hit button
    public Button standButton;      //object: UI Stand button
    public Button doubleButton;     //object: UI Double button
    public Button splitButton;      //object: UI Split button
    public Button dealButton;       //object: UI Deal button

    public TextMeshProUGUI moneyText;   //Text UI: How much money player have
    public TextMeshProUGUI messageBoxText;  //Text UI: show result of the current round

    private int currentPos;     //number of currently active position in game
    private int cardStack;      //card index in the deck which suppose to be dealt
    private int money;          //how much money player have
    private int initMoney;      //How much money player had before round
    //current position
    public int CurrentPosition { 
        get { return currentPos; } 
    }

    public int PositionsCount {
        get { return positions.Length; }
    }

    #endregion

    //initialize the game UI, get refered to deck, make the menu active, make current game menu button not active.
    private void Start()
    {
        menuObj.SetActive(true);
        menuButtonObj.SetActive(false);
        deckObj = tableObj.transform.GetChild(0).gameObject;
        deckController = deckObj.GetComponent<DeckController>();
    }

    //Create deck, shuffle deck, get referece to last card index in Deck gameObject, player's money.
    private void GameSetup()
    {
        deckController.CreateDeck(10);
        deckController.ShuffleDeck();
        cardStack = deckObj.transform.childCount - 1;
        money = 1000;
    }
    
    //when NewGame button in menu is pressed - instanciate positions and  call necessary functions to start the game
    public void NewGame()
    {
        GameObject player = GameObject.Find("Player");
        GameObject dealer = GameObject.Find("Dealer");
        Instantiate(positionObj, player.transform);
        Instantiate(positionObj, dealer.transform);
        positions = tableObj.GetComponentsInChildren<PositionController>();
        GameSetup();
        Round();
        menuObj.SetActive(false);
        menuButtonObj.SetActive(true);
    }

    //Deal the next card from the deck to the given position, face up unless told otherwise
    private void DealCard(int pos, bool flipCard = true)
    {
        GameObject cardSlot = positions[pos].transform.GetChild(0).gameObject;
        // Cards are taken from the last child of the deck downward, so cardStack must point at the
        // top child before the first deal; after Round resets it, dealt cards have been
        // re-parented and childCount already excludes them. An emptied deck is refilled and
        // shuffled as at game setup.
        if (cardStack < 0) {
            deckController.CreateDeck(10);
            deckController.ShuffleDeck();
            cardStack = deckObj.transform.childCount - 1;
        }
        CardController card = deckObj.transform.GetChild(cardStack--).gameObject.GetComponent<CardController>();
        card.transform.parent = cardSlot.transform;
        card.transform.position = cardSlot.transform.position;
        card.SetOrder(0);

        // A position's first card sits at the slot origin; each later card is offset from the
        // previous one and drawn two sorting slots above it, as SetOrder doubles the order.
        if (cardSlot.transform.childCount > 1)
        {
            // Index 0 is the dealer, whose cards fan out only sideways; player cards also step up
            // by 0.6 per card.
            if (pos > 0) {
                card.transform.position = cardSlot.transform.GetChild(cardSlot.transform.childCount - 2).position + new Vector3(0.6f, 0.6f);
            } 
            else {
                card.transform.position = cardSlot.transform.GetChild(cardSlot.transform.childCount - 2).position + new Vector3(0.6f, 0.0f);
            }
            card.SetOrder(cardSlot.transform.GetChild(cardSlot.transform.childCount - 2).GetComponent<CardController>().CardOrder + 1);
        }
        else { 
            card.transform.position = cardSlot.transform.position; 
        }

        // The dealer's hole card is dealt with flipCard false, so it stays face down until
        // DealerTurn turns it.
        if (flipCard) {
            card.FlipCard();
        }
        positions[pos].CountScore();
        positions[pos].DisplayScore();
    }

    //Get positions for player and dealer. Deal 2 cards to all positions in sequence. 
    private void InitialDeal()
    {
        // Positions are gathered again here because Split or Round may have changed the table's
        // children since the last lookup.
        positions = tableObj.GetComponentsInChildren<PositionController>();
        for (int j = 0; j < 2; j++) //two cards sequences
        {
            int i = 0;
            // Player positions start at index 1 and the dealer at index 0 is dealt last in each
            // pass, so with one player the order is player, dealer, player, dealer.
            int pos = 1;
            while (i < positions.Length) //go through all positions
            {
                if (i == positions.Length - 1) //if last position is reached
                {
                    pos = 0; //dealer position comes last
                    if (j == 1) { DealCard(pos, false); break; } //dealer's second card stays face down
                }

                DealCard(pos, true);
                i++;
                pos++;
            }
        }
        //if player has pair cards - they can split
        if (positions[currentPos].transform.GetChild(0).GetChild(0).GetComponent<CardController>().cardRank == positions[currentPos].transform.GetChild(0).GetChild(1).GetComponent<CardController>().cardRank) {
            splitButton.interactable = true;
        }
        // A two-card 21 ends the player's turn at once; with a single hand this runs the dealer
        // turn before any button is used.
        if (positions[currentPos].Score == 21) {
            Stand();
        }

    }

    //call ClearStack function. Recall for positions. Create/Delete Cards/Menu/Message UI when necessary. Set moneyText. Make right buttons interactable.
    public void Round()
    {
        ClearStack();
        GameObject player  = GameObject.Find("Player");
        GameObject dealer = GameObject.Find("Dealer");
        Instantiate(positionObj, player.transform);
        Instantiate(positionObj, dealer.transform);
        positions = tableObj.GetComponentsInChildren<PositionController>();
        // The deck is rebuilt only once DealCard empties it, so this value shrinks each round as
        // dealt cards leave the deck.
        cardStack = deckObj.transform.childCount - 1;
        currentPos = 1;
        // initMoney is taken before the bet is deducted, so MessageBox compares the final balance
        // to the balance at round start.
        initMoney = money;

        moneyText.text = money.ToString();
        betPanelObj.SetActive(true);
        messageBoxObj.SetActive(false);
        hitButton.interactable = false;
        standButton.interactable = false;
        doubleButton.interactable = false;
        splitButton.interactable = false;
        dealButton.interactable = false;
    }

    public void SetBets()
    {
        messageBoxObj.SetActive(false);
        betPanelObj.SetActive(false);
        hitButton.interactable = true;
        standButton.interactable = true;
        doubleButton.interactable = true;
        // Bets are deducted before the deal, so a dealt 21 that settles the round at once is settled
        // on the balance after the bet; the dealer position's Bet is included in the sum.
        foreach (PositionController position in positions) {
            money = money - position.Bet;
        }
        moneyText.text = money.ToString();
        InitialDeal();

    }

    //deal another card. Check if card is over 21 points - make Stand. If card is under 21 points - continue. if card == 21 points - Stand. Close Split possibility.
    public void Hit()
    {
        DealCard(currentPos);
        if (positions[currentPos].Score > 21) {
            Stand();
        }
        else if(positions[currentPos].Score == 21) {
            Stand();
        }
        splitButton.interactable = false;
    }

    //get next position index. If all player positions are done - make DealerTurn
    public void Stand()
    {
        // Stand is also reached from Hit, Double and InitialDeal; once currentPos equals
        // positions.Length the dealer plays, and later calls do not advance it.
        if(currentPos < positions.Length) {
            currentPos += 1;
        }
        if(currentPos == positions.Length) {
            DealerTurn();
        }
    }

    //Double the bet, taking the extra stake from money. Deal one card. Make Stand.
    public void Double()
    {
        money -= positions[currentPos].Bet;
        positions[currentPos].Bet *= 2;
        DealCard(currentPos);
        Stand();
    }

    //Split current player to 2 positions
    public void Split()
    {
        GameObject position = positions[currentPos].gameObject;
        // The clone copies the whole position but not its private bet, so the split hand is given
        // the same stake, which is then taken from money.
        GameObject clone = Instantiate(position, position.transform.parent);
        clone.GetComponent<PositionController>().Bet = positions[currentPos].Bet;
        clone.transform.position = position.transform.position + new Vector3(-2f, 0f, 0f);
        // Each hand keeps one card of the pair: the original keeps its second card, the clone its
        // first. Destroy takes effect at the end of the frame, so the other card is hidden at once
        // to leave it out of the scores counted below.
        position.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
        clone.transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
        Destroy(position.transform.GetChild(0).GetChild(0).gameObject);
        Destroy(clone.transform.GetChild(0).GetChild(1).gameObject);
        positions = tableObj.GetComponentsInChildren<PositionController>();
        position.transform.GetChild(0).GetChild(1).transform.localPosition = new Vector3(0f, 0f, 0f);
        clone.transform.GetChild(0).GetChild(0).transform.localPosition = new Vector3(0f, 0f, 0f);               
        clone.transform.GetChild(0).GetChild(0).GetComponent<CardController>().SetOrder(0);
        // The cloned card is flipped after SetOrder so its rank and suit sprites are drawn above
        // the card face.
        clone.transform.GetChild(0).GetChild(0).GetComponent<CardController>().FlipCard();
        position.GetComponent<PositionController>().CountScore();
        Debug.Log(position.GetComponent<PositionController>().Score);
        position.GetComponent<PositionController>().DisplayScore();
        clone.GetComponent<PositionController>().CountScore();
        clone.GetComponent<PositionController>().DisplayScore();
        money -= clone.GetComponent<PositionController>().Bet;
        splitButton.interactable = false;

    }
    //Clear not needed positions
    private void ClearStack()
    {
        if (positions != null)
        {
            // Destroying the previous round's positions also destroys the cards parented under
            // them, which is why those cards never return to the deck.
            for (int i = 0; i < positions.Length; i++) {
                Destroy(positions[i].gameObject);
            }
        }
        else
        {
            GameObject player = GameObject.Find("Player");
            GameObject dealer = GameObject.Find("Dealer");
            Instantiate(positionObj, player.transform);
            Instantiate(positionObj, dealer.transform);
        }
    }

    //Dealer's logic
    private void DealerTurn()
    {
        bool pass = false;
        hitButton.interactable = false;
        standButton.interactable = false;
        doubleButton.interactable = false;
        splitButton.interactable = false;
        // The dealer's second card is the face-down one from InitialDeal; it is turned before the
        // score is counted so it is included.
        positions[0].transform.GetChild(0).GetChild(1).GetComponent<CardController>().FlipCard();
        positions[0].CountScore();
        positions[0].DisplayScore();

        // The dealer draws only if at least one player hand is 21 or under; if all have bust the
        // dealer stands on two cards.
        for (int i = 1; i < positions.Length; i++) {
            if(positions[i].Score <= 21) {
                pass = true; break;
            }
        }

        if(pass == true)
        {
            // The dealer hits until 17 or more, at most ten extra cards.
            for (int i = 0; i < 10; i++) {
                if(positions[0].Score >= 17) { break; }
                DealCard(0);
            } 
        }


        for (int i = 1; i < positions.Length; i++)
        {
            // A player bust loses even when the dealer also busts, because this branch is checked
            // before the win branch.
            if (positions[i].Score < positions[0].Score && positions[0].Score <= 21 || positions[i].Score > 21) {
                OnBetLose(i);
            }
            else if (positions[i].Score > positions[0].Score && positions[i].Score <= 21 || positions[0].Score > 21) {
                OnBetWin(i);
            }
            else { OnPush(i); }

        }
        MessageBox();
    }
    //Make a bet of the amount named by the pressed button. 100$ max bet amount on the table. 
    public void BetButtonPressed()
    {
        // The pressed button's GameObject name is parsed as the bet amount, so bet buttons must be
        // named with plain integers or int.Parse throws.
        MakeBet(int.Parse(EventSystem.current.currentSelectedGameObject.name));
        dealButton.interactable = positions[1].Bet > 0;
    }
    private void MakeBet(int bet)
    {
        positions = tableObj.GetComponentsInChildren<PositionController>();
            // A press that would take the stake past 100 or past the player's money leaves it as
            // it was; e.g. 85 plus a 50 button stays 85.
            if (positions[1].Bet + bet <= 100 && positions[1].Bet + bet <= money)
            {
                positions[1].Bet += bet;
            }
    }
    //Message box. How many money after round.
    private void MessageBox()
    {
        messageBoxObj.SetActive(true);
        if (money > initMoney) { messageBoxText.text = "You Win!"; }
        else if (money < initMoney) { messageBoxText.text = "Dealer Wins!"; }
        else { messageBoxText.text = "Push!!!"; }
    }

    //If player beats the dealer - bet is paid out twice
    private void OnBetWin(int position) {
        // The stake was deducted when dealt, so paying twice returns it plus an equal win: a 50
        // bet brings 100 back.
        money += positions[position].Bet * 2;
    }
    private void OnBetLose(int position) {
        
    }

    //If dealer and player has the same card value
    private void OnPush(int position) {
        // A push returns only the stake, leaving the balance as before the bet.
        money += positions[position].Bet;
    }
    
    //Exit the game
    public void Exit() {
        Application.Quit();
    }
}
