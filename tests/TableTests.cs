// The jobs of the table, played through the host's scene and clicks, and the rules they rest on.
using System.Linq;
using UnityEngine;
using Xunit;

// the stand-in's scene is one for the whole process
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TableTests
{
    //New Game, then the named cards (as printed, e.g. 10H) put on top of the deck, to be dealt in that order
    private static Table NewGame(params string[] cards)
    {
        // Every Table starts a fresh scene through Engine.New, so each test plays on its own deck;
        // outcomes are pinned by moving named cards to the top, not by seeding Random.
        Table table = new Table();
        Click(table, "New Game");
        Transform deck = table.deck.transform;
        // Cards are placed from last to first, each moved to the deck's last child, so the first
        // named card ends up last. For ("9H", "10S"), S-10 goes to the end, then H-9 goes after
        // it, and H-9 is dealt first.
        for (int k = 0; k < cards.Length; k++) {
            string card = cards[cards.Length - 1 - k];
            // A printed card such as "10H" becomes the child name "H-10", suit then rank, the form
            // checked in the deck test below.
            string name = card[^1] + "-" + card[..^1];
            // Only the first childCount - k children are searched, so a card already placed is
            // never picked again. A repeated name takes another copy from the ten decks.
            Enumerable.Range(0, deck.childCount - k).Select(deck.GetChild).First(c => c.name == name).SetSiblingIndex(deck.childCount - 1);
        }
        return table;
    }

    //a bet of 50 and the deal: player, dealer, player, the dealer's hole card, then the draws
    private static Table Deal(params string[] cards)
    {
        Table table = NewGame(cards);
        Click(table, "50", "Deal");
        return table;
    }

    private static void Click(Table table, params string[] names)
    {
        foreach (string name in names) {
            // The button name is the failure message, so a refused click shows which one.
            Assert.True(table.Click(name), name);
        }
    }

    [Fact]
    public void StartShowsTheMenu()
    {
        // Before New Game the money text is still unset and prints as nothing.
        Assert.Equal("Money: \nButtons: New Game, Exit", new Table().Show());
    }

    [Fact]
    public void NewGameBuildsTenDecksAndAsksForABet()
    {
        Table table = NewGame();
        // Ten decks of 52 cards each.
        Assert.Equal(520, table.deck.transform.childCount);
        Assert.Equal("Dealer:\nPlayer:\nMoney: 1000\nButtons: Menu, 10, 25, 50, 100", table.Show());
    }

    [Fact]
    public void BetsAddUpToTheTablesMaximumOf100()
    {
        Table table = NewGame();
        // The player's first child is the position that holds the bet.
        PositionController player = GameObject.Find("Player").transform.GetChild(0).GetComponent<PositionController>();
        Click(table, "50");
        Assert.Equal(50, player.Bet);
        Assert.EndsWith("Buttons: Menu, 10, 25, 50, 100, Deal", table.Show());
        // Worked through: 50 + 25 + 10 = 85, and the next 50 would make 135, over 100, so the bet
        // stays 85. The last 10 then brings it to 95.
        Click(table, "25", "10", "50");
        Assert.Equal(85, player.Bet);
        Click(table, "10");
        Assert.Equal(95, player.Bet);
    }

    [Fact]
    public void DealGivesTwoCardsEachAndTakesTheBet()
    {
        // Deal order: 9H to the player, 10S to the dealer, 9D to the player, and 7C as the hole
        // card. 1000 less the 50 bet shows 950.
        Table table = Deal("9H", "10S", "9D", "7C");
        Assert.Equal("Dealer: 10S ## (10)\nPlayer: 9H 9D (18)\nMoney: 950\nButtons: Menu, Hit, Stand, Double, Split", table.Show());
        // once the round is settled the pair can't be split
        Click(table, "Stand");
        Assert.EndsWith("Message: You Win!\nButtons: Menu, Next", table.Show());
    }

    [Fact]
    public void HitDrawsACardAndABustEndsTheRound()
    {
        // 5 + 6 = 11, then the hit with 2C makes 13, and KC makes 23.
        Table table = Deal("5H", "10S", "6D", "5C", "2C", "KC");
        Click(table, "Hit");
        Assert.Equal("Dealer: 10S ## (10)\nPlayer: 5H 6D 2C (13)\nMoney: 950\nButtons: Menu, Hit, Stand, Double", table.Show());
        // with every hand bust the dealer stands on two cards
        Click(table, "Hit");
        Assert.Equal("Dealer: 10S 5C (15)\nPlayer: 5H 6D 2C KC (23)\nMoney: 950\nMessage: Dealer Wins!\nButtons: Menu, Next", table.Show());
    }

    [Theory]
    [InlineData("9D", "2H (18)", "You Win!", "1050")]
    [InlineData("7D", "2H (18)", "Dealer Wins!", "950")]
    [InlineData("8D", "2H (18)", "Push!!!", "1000")]
    [InlineData("7D", "KH (26)", "You Win!", "1050")]
    public void StandLetsTheDealerDrawTo17AndSettles(string second, string draw, string message, string money)
    {
        // draw[..2] is the dealer's card. The dealer's 16 takes it: 18 with 2H, 26 with KH. The
        // player has 10 plus the second card, 17 to 19.
        Table table = Deal("10H", "10S", second, "6C", draw[..2]);
        Click(table, "Stand");
        Assert.StartsWith("Dealer: 10S 6C " + draw + "\n", table.Show());
        Assert.Contains("Message: " + message + "\n", table.Show());
        Click(table, "Next");
        // The payout shows in the money only after Next. A win is 950 + 100, a push returns the
        // 50.
        Assert.Contains("Money: " + money + "\n", table.Show());
    }

    [Fact]
    public void ADealtBlackjackAgainstTheDealers21IsAPush()
    {
        // Both hands are 21 on two cards, so the round settles at once and the hole card shows.
        Table table = Deal("QH", "10S", "AD", "AC");
        Assert.Equal("Dealer: 10S AC (21)\nPlayer: QH AD (21)\nMoney: 950\nMessage: Push!!!\nButtons: Menu, Next", table.Show());
        Click(table, "Next");
        Assert.Contains("Money: 1000\n", table.Show());
    }

    [Fact]
    public void DoubleDrawsOneCardAndStands()
    {
        Table table = Deal("5H", "10S", "6D", "7C", "9C");
        Click(table, "Double");
        // 11 + 9C = 20 beats the dealer's 17.
        Assert.Equal("Dealer: 10S 7C (17)\nPlayer: 5H 6D 9C (20)\nMoney: 950\nMessage: You Win!\nButtons: Menu, Next", table.Show());
        // the stake is doubled and so is what the win pays
        Click(table, "Next");
        // 1000 less a stake of 100, plus 200 paid, is 1100.
        Assert.Contains("Money: 1100\n", table.Show());
    }

    [Fact]
    public void SplitPlaysEachCardOfThePairAsAHandWithItsOwnStake()
    {
        Table table = Deal("9H", "10S", "9D", "7C");
        Click(table, "Split");
        // The second card of the pair is shown as the first hand. Each hand's cards are separated
        // by " |".
        Assert.Equal("Dealer: 10S ## (10)\nPlayer: 9D (9) | 9H (9)\nMoney: 950\nButtons: Menu, Hit, Stand, Double", table.Show());
        Click(table, "Stand", "Stand");
        Assert.Contains("Message: Dealer Wins!\n", table.Show());
        Click(table, "Next");
        // Each 9 loses to 17, so both 50 stakes are lost: 1000 - 100 = 900.
        Assert.Contains("Money: 900\n", table.Show());
    }

    [Fact]
    public void NextStartsANewRoundFromTheSameDeck()
    {
        Table table = Deal("10H", "10S", "7D", "8C", "2H", "9S");
        Click(table, "Stand");
        // The dealer's 18 stands, so only the four dealt cards left: 520 - 4 = 516, and 2H and 9S
        // stay on top.
        Assert.Equal(516, table.deck.transform.childCount);
        // a deck that runs out during the deal is refilled with ten shuffled decks
        while (table.deck.transform.childCount > 2) {
            // Taking cards from the bottom leaves only the top two, 9S and 2H.
            table.deck.transform.GetChild(0).parent = null;
        }
        Click(table, "Next");
        Assert.Equal("Dealer:\nPlayer:\nMoney: 950\nButtons: Menu, 10, 25, 50, 100", table.Show());
        Click(table, "50", "Deal");
        Assert.Contains("Money: 900\n", table.Show());
        Assert.StartsWith("Dealer: 9S ## (9)\nPlayer: 2H ", table.Show());
        // 2H and 9S are dealt from the old deck. The refill of 520 then gives the last two cards:
        // 520 - 2 = 518.
        Assert.Equal(518, table.deck.transform.childCount);
    }

    [Fact]
    public void ExitQuits()
    {
        Click(new Table(), "Exit");
        // Engine.quit is the flag the host's loop stops on.
        Assert.True(Engine.quit);
    }

    [Fact]
    public void AnAceCountsOneOnlyWhenElevenWouldBust()
    {
        Table table = Deal("AH", "10S", "9D", "7C", "5C", "KC");
        // The ace counts 11: 11 + 9 = 20. After 5C that would be 25, so it counts 1 and makes 15.
        Assert.Contains("Player: AH 9D (20)\n", table.Show());
        Click(table, "Hit");
        Assert.Contains("Player: AH 9D 5C (15)\n", table.Show());
        Click(table, "Hit");
        Assert.Contains("Player: AH 9D 5C KC (25)\n", table.Show());
        // an ace drawn to a soft 21 takes both aces down to 1
        table = Deal("AH", "10S", "5D", "7C", "5C", "AC");
        Click(table, "Hit");
        Transform hand = GameObject.Find("Player").transform.GetChild(0);
        // The deck's last child, the AC placed on top, is moved straight into the hand's cards
        // holder.
        table.deck.transform.GetChild(table.deck.transform.childCount - 1).parent = hand.GetChild(0);
        // 11 + 5 + 5 + 11 = 32 would bust, so both aces count 1: 1 + 5 + 5 + 1 = 12.
        Assert.Equal(12, hand.GetComponent<PositionController>().CountScore());
    }

    [Fact]
    public void ADeckHoldsFiftyTwoCardsWithTheirValuesAndColours()
    {
        DeckController deck = new Table().deck;
        deck.CreateDeck();
        CardController[] cards = deck.GetComponentsInChildren<CardController>();
        Assert.Equal(52, cards.Length);
        Assert.Equal(52, cards.Select(card => card.name).Distinct().Count());
        foreach (CardController card in cards) {
            Assert.Equal(card.cardSuit + "-" + card.cardRank, card.name);
            Assert.Equal(card.cardRank == "A" ? 11 : "JQK".Contains(card.cardRank) ? 10 : int.Parse(card.cardRank), card.cardValue);
            // Renderers come back with the card's own first, then suit, then top rank, so index 2
            // is the top rank. It is black for spades and clubs.
            Assert.Equal("SC".Contains(card.cardSuit), card.GetComponentsInChildren<SpriteRenderer>()[2].color.Equals(Color.black));
        }
    }

    [Fact]
    public void TheHoleCardLeavesALoneAceShownAsAnAce()
    {
        Table table = Deal("10H", "AS", "7D", "6C");
        // With the hole card face down, the dealer's lone ace shows the score sprite named A, not
        // a number.
        Assert.StartsWith("Dealer: AS ## (A)\n", table.Show());
    }
}
