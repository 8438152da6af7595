/*
 * Fills the inherited Prompts list in Awake with a fixed card deck. Each entry is bound to a local
 * handler that charges or pays the player through EconomyManager2, so the Chance and Community
 * Chest decks share the same cards.
 */
using UnityEngine;

public class SharedRandomPrompts : RandomPrompts
{


    /// <summary>
    /// Prompts stays null until this runs, and a draw made before then gets (null, -1) from
    /// GetRandomPrompt.
    /// </summary>
    private void Awake()
    {

        // Local functions match Action<RandomPrompt, Player2>, so each converts to a promptAction.
        // The prompt argument goes unused, so the amount comes from the handler rather than the
        // card text.
        void OnPay100Action(RandomPrompt prompt, Player2 player)
        {
            Debug.Log("Received invoke pay 100");
            // Paying cards go through AttemptMakePurchase, while the receiving cards below call
            // AddMoney directly.
            EconomyManager2.AttemptMakePurchase(player, 100);
        }

        void OnPay50Action(RandomPrompt prompt, Player2 player)
        {
            Debug.Log("Received invoke pay 50");
            EconomyManager2.AttemptMakePurchase(player, 50);
        }

        void OnReceive100Action(RandomPrompt prompt, Player2 player)
        {
            Debug.Log("Received invoke receive 100");
            // Receiving credits the player through AddMoney, with no purchase check.
            EconomyManager2.AddMoney(player, 100);
        }

        void OnReceive200Action(RandomPrompt prompt, Player2 player)
        {
            Debug.Log("Received invoke receive 200");
            EconomyManager2.AddMoney(player, 200);
        }

        void OnPay50PerHouse100PerHotelAction(RandomPrompt prompt, Player2 player)
        {
            Debug.Log("Received invoke pay50house100h");
        }

        void OnGoToJailAction(RandomPrompt prompt, Player2 player)
        {
            Debug.Log("Received invoke gotojia");
        }

        // Assigning a new list replaces anything Prompts already held, and entry order sets the
        // index that GetRandomPrompt returns.
        Prompts = new()
        {
            new RandomPrompt
            {
                // Several cards share one handler, such as the two pay-100 cards and the two
                // receive-100 cards. Three entries set implemented to false, and the draw picks
                // uniformly from all nine.
                promptString = "Milo had enough of your bullshit and you got blocked! Pay $100",
                promptAction = OnPay100Action
            },
            new RandomPrompt
            {
                promptString = "Ravi said to 'put it on crazy mode' and you lost big on CSGO Roll. Pay $100",
                promptAction = OnPay100Action
            },
            new RandomPrompt
            {
                promptString = "You said 'Fuck it' to Sprocket and you won big on CSGO Roll! Receive $100",
                promptAction = OnReceive100Action
            },
            new RandomPrompt
            {
                promptString = "You drew a masterpiece of a penis during Garctic Phone. Receive $100",
                promptAction = OnReceive100Action
            },
            new RandomPrompt
            {
                promptString =
                    "Tobias left a bag of batteries under your chair and your room caught on fire. Pay $50 for every house and $100 for every hotel you own.",
                promptAction = OnPay50PerHouse100PerHotelAction,
                implemented = false
            },
            new RandomPrompt
            {
                promptString =
                    "You and Milo go to Salt Lake City, and after a night of drinking you get pulled over! Go to jail. Do not collect $200 if you pass go.",
                promptAction = OnGoToJailAction,
                implemented = false
            },

            new RandomPrompt
            {
                promptString = "The boys have convinced you to buy a game which you only played once, and you kept it too long to be able to refund it! Pay $50",
                promptAction = OnPay50Action
            },
            new RandomPrompt
            {
                promptString =
                    "Your parents walked in while Felix's cock was out on VC! Go to jail. Do not collect $200 if you pass go.",
                promptAction = OnGoToJailAction,
                implemented = false
            },
            new RandomPrompt
            {
                promptString = "You open a butterfly knife freehand FN 0.03float. Receive $200",
                promptAction = OnReceive200Action
            },
        };
    
    }


}
