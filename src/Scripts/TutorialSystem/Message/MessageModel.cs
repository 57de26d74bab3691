/*
 * Data for a dialogue step: portrait sprite and message text.
 */
using UnityEngine;

public class MessageModel : StepModel
{
    public Sprite Sprite;

    public string Text;
}
