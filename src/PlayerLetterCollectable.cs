/*
 * PlayerCollectable subtype with no added members; the flag tour checks for it.
 */
using UnityEngine;

public class PlayerLetterCollectable : PlayerCollectable 
{

}
