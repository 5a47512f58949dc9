/*
 * A serializable pair of TextMeshPro texts for a message's title and description.
 */
using System;
using TMPro;

[Serializable]
public class UIMessage
{
    public TextMeshProUGUI title;
    public TextMeshProUGUI description;
}
