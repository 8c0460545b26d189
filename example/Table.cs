// The host's part: builds the table scene that the scripts expect, clicks its buttons and prints what it shows.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Table
{
    public BlackJackGameController game;
    public DeckController deck;
    private List<Button> buttons = new List<Button>();

    public Table()
    {
        Engine.New();
        // Prefabs sit under an inactive holder, so that Find and FindObjectOfType skip them
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);

        GameObject table = new GameObject("Table");
        deck = Child("Deck", table).AddComponent<DeckController>();
        Child("Dealer", table);
        Child("Player", table);

        // card: face and back on the root, then suit, top rank and bottom rank
        deck.card = Child("Card", prefabs);
        deck.card.AddComponent<SpriteRenderer>();
        CardController card = deck.card.AddComponent<CardController>();
        card.cardFace = new Sprite("face");
        card.cardBack = deck.cardBack = new Sprite("back");
        foreach (string part in new[] { "Suit", "RankTop", "RankBottom" }) {
            Child(part, deck.card).AddComponent<SpriteRenderer>();
        }
        deck.suitSprites = Sprites("H", "D", "S", "C");
        deck.rankSprites = Sprites("2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "A");

        // position: its cards, then the score indicator, hidden until a score shows
        GameObject position = Child("Position", prefabs);
        position.AddComponent<PositionController>();
        Child("Cards", position);
        GameObject score = Child("Score", position);
        score.SetActive(false);
        Child("Indicator", score).AddComponent<SpriteRenderer>();

        GameObject canvas = new GameObject("Canvas");
        game = canvas.AddComponent<BlackJackGameController>();
        game.tableObj = table;
        game.positionObj = position;
        game.scoreSprites = Sprites(Enumerable.Range(0, 31).Select(n => n.ToString()).Append("A").ToArray());
        game.menuObj = Child("Menu", canvas);
        Join(game.menuObj, "New Game", game.NewGame);
        Join(game.menuObj, "Exit", game.Exit);
        game.menuButtonObj = Join(canvas, "Menu", () => game.menuObj.SetActive(true)).gameObject;
        game.betPanelObj = Child("BetPanel", canvas);
        game.betPanelObj.SetActive(false);
        foreach (string bet in new[] { "10", "25", "50", "100" }) {
            Join(game.betPanelObj, bet, game.BetButtonPressed);
        }
        game.dealButton = Join(game.betPanelObj, "Deal", game.SetBets);
        game.hitButton = Join(canvas, "Hit", game.Hit);
        game.standButton = Join(canvas, "Stand", game.Stand);
        game.doubleButton = Join(canvas, "Double", game.Double);
        game.splitButton = Join(canvas, "Split", game.Split);
        game.messageBoxObj = Child("MessageBox", canvas);
        game.messageBoxObj.SetActive(false);
        game.messageBoxText = Child("Text", game.messageBoxObj).AddComponent<TextMeshProUGUI>();
        Join(game.messageBoxObj, "Next", game.Round);
        game.moneyText = Child("Money", canvas).AddComponent<TextMeshProUGUI>();
        // the table's buttons wait for a round
        foreach (Button button in new[] { game.dealButton, game.hitButton, game.standButton, game.doubleButton, game.splitButton }) {
            button.interactable = false;
        }
        Engine.Start();
    }

    //click the named button, if it can be clicked now, and end the frame
    public bool Click(string name)
    {
        Button button = buttons.FirstOrDefault(b => b.name == name);
        bool clicked = button != null && button.Click();
        Engine.EndFrame();
        return clicked;
    }

    //each hand's cards and score, the money, the message and the buttons that can be clicked now
    public string Show()
    {
        List<string> lines = new List<string>();
        foreach (string side in new[] { "Dealer", "Player" }) {
            Transform seat = GameObject.Find(side).transform;
            if (seat.childCount > 0) {
                lines.Add(side + ":" + string.Join(" |", Enumerable.Range(0, seat.childCount).Select(i => Hand(seat.GetChild(i)))));
            }
        }
        lines.Add("Money: " + game.moneyText.text);
        if (game.messageBoxObj.activeInHierarchy) {
            lines.Add("Message: " + game.messageBoxText.text);
        }
        lines.Add("Buttons: " + string.Join(", ", buttons.Where(b => b.gameObject.activeInHierarchy && b.interactable).Select(b => b.name)));
        return string.Join("\n", lines);
    }

    //a face-up card as its rank and suit, drawn above the card; a face-down one as ##
    private static string Hand(Transform position)
    {
        string hand = "";
        foreach (CardController card in position.GetChild(0).GetComponentsInChildren<CardController>()) {
            SpriteRenderer[] sprites = card.GetComponentsInChildren<SpriteRenderer>();
            hand += sprites[1].sortingOrder > sprites[0].sortingOrder ? " " + sprites[2].sprite.name + sprites[1].sprite.name : " ##";
        }
        GameObject score = position.GetChild(1).gameObject;
        return score.activeSelf ? hand + " (" + score.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name + ")" : hand;
    }

    private static GameObject Child(string name, GameObject parent)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    private Button Join(GameObject parent, string name, System.Action onClick)
    {
        Button button = Child(name, parent).AddComponent<Button>();
        button.onClick = onClick;
        buttons.Add(button);
        return button;
    }

    private static Sprite[] Sprites(params string[] names)
    {
        return names.Select(name => new Sprite(name)).ToArray();
    }
}
