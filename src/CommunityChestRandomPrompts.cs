/*
 * Community Chest card deck that inherits the shared prompt list without additions.
 */
using UnityEngine;

public class CommunityChestRandomPrompts : SharedRandomPrompts
{



}
