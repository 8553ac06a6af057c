/*
 * Bobs a tutorial pointer up and down forever around the local position it has when shown. Show
 * and ShowRotation capture that position, set a rotation, and start a loop of MoveUp and MoveDown.
 * Each tween's completion starts the other.
 */
using UnityEngine;
using DG.Tweening;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter.Config;

namespace Galletor.Hunter.View.NewHand
{
    public class NewHandPoint : MonoBehaviour
    {
        private bool show = false;
        private Vector3 Pos;

        /// <summary>
        /// 设置向上移动动画
        /// </summary>
        private void MoveUp()
        {
            // Each leg takes 0.5 s. The first leg rises 15 units from rest; later legs travel 30
            // units between Pos.y+15 and Pos.y-15.
            transform.DOLocalMoveY(Pos.y + 15f, 0.5f).OnComplete(() =>
            {
                MoveDown();
            });
        }
        /// <summary>
        /// 设置向下移动动画
        /// </summary>
        private void MoveDown()
        {
            transform.DOLocalMoveY(Pos.y - 15f, 0.5f).OnComplete(() =>
            {
                MoveUp();
            });
        }
        public void ShowRotation()
        {
            // The bob centre is the position at call time.
            Pos = transform.localPosition;
            transform.localRotation = new Quaternion(0, 0, 180, 0);
            MoveUp();
        }
        public void Show()
        {
            Pos = transform.localPosition;
            transform.localRotation = new Quaternion(0, 0, 0, 0);
            MoveUp();
        }
    }
}
