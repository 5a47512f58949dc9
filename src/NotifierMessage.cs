/*
 * Plain data holder pairing a NotifierType with a title and description, all set through the
 * constructor.
 */
using UnityEngine;
public class NotifierMessage
{
    public string title;
    public string description;
    public NotifierType type;


    public NotifierMessage(NotifierType type, string title, string description)
    {
        this.title = title;
        this.description = description;
        this.type = type;
    }
}
