/*
 * Drives a single tile that cycles one skin through the store indices startSkinIndex to
 * endSkinIndex and tints its images with ColorBox's color. Start sets the first index from the
 * selected skin or from the start of the range. It then wires the next and previous buttons, which
 * step both the color and skinIndex and fire the select event again.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MultipleSkinItem : SkinItem
{
    public Image ColorBox;
    public int startSkinIndex;
    public int endSkinIndex;
    int currentIndex;

    public Button nextButton, prevButton;

    void Start()
    {

        for (int i = startSkinIndex; i < endSkinIndex; i++)
        {
            skinIndex = i;
            Opened = true;
        }

        if (selected)
        {
            SelectItem();
            skinIndex = GameManager.Instance.SelectedSkinIndex;
        }
        else
        {
            DeselectItem();
            skinIndex = startSkinIndex;
        }
        
        if (itemImage.Length > 0)
        {
            foreach (var itemImg in itemImage)
            {
                itemImg.color = ColorBox.color;
            }
        }   

        itemName.text = "Basic";

        nextButton.onClick.AddListener(() => {
            // The buttons do nothing unless this tile is the selected one.
            if(selected){
            ColorSelection.Instance.getNextColor();
            skinIndex++;

                // The index wraps at both ends of the range. With start 3 and end 5, next from 5
                // gives 6, which resets to 3. Previous from 3 gives 2, which wraps to 5, so
                // endSkinIndex itself can be reached.
                if (skinIndex > endSkinIndex)
                {
                    skinIndex = startSkinIndex;
                }

                if (itemImage.Length > 0)
                {
                    foreach (var itemImg in itemImage)
                    {
                        itemImg.color = ColorBox.color;
                    }
                }

                if(selected){
                    FireItemSelectEvent();
                }
            }
        });

        prevButton.onClick.AddListener(() => {
            if(selected){
            ColorSelection.Instance.getPrevColor();
            skinIndex--;

                if (skinIndex < startSkinIndex)
                {
                    skinIndex = endSkinIndex;
                }

                if (itemImage.Length > 0)
                {
                    foreach (var itemImg in itemImage)
                    {
                        itemImg.color = ColorBox.color;
                    }
                }

                if(selected){
                    FireItemSelectEvent();
                }
            }
        });
    }    
}
