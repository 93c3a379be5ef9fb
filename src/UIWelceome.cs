/*
 * Welcome board popup: it plays the "welcome" animation on show, and Set fills the text and an
 * optional picture from a BoardData. The close button steps through boards linked by followId
 * before the popup closes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace MilkTea
{
    public class UIWelceome : View
    {
        public Animator animator;
        public Button closeBtn;
        public TextMeshProUGUI welcomeText;
        public Image image;

        BoardData board;
        protected override void OnInit()
        {
            closeBtn.onClick.AddListener(OnCloseBtnClick);
        }

        protected override void OnShow()
        {
            animator.Play("welcome");
        }

        private void OnCloseBtnClick()
        {
            // A followId above zero loads the next board, its text and picture, instead of closing.
            if(board != null && board.followId > 0)
            {
                var next = Assets.LoadData<BoardData>(board.followId);
                Set(next.text, next);
                return;
            }
            // Clearing the board means a later close with no new Set closes at once.
            board = null;
            Close();
        }

        public void Set(string content, BoardData boardData)
        {
            board = boardData;		
            welcomeText.text = content;
            // A missing board or empty picture turns the image clear, so the previous sprite
            // doesn't show.
            if (boardData != null && !string.IsNullOrEmpty(boardData.picture))
			{
                image.color = Color.white;
                image.sprite = Assets.GetSprite(boardData.picture);
            }
            else
            {
                image.color = Color.clear;
            }
        }
    }
}
