/*
 * Base class for UI panels handled by UIManager. Initialize runs once per instance: it sets the UI
 * layer, adds an override-sorting Canvas and a GraphicRaycaster, then calls OnInit. Visibility and
 * sort order are the canvas's enabled flag and sortingOrder, reachable only through the IView
 * casts used by UIManager. Show and Close route back to UIManager.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace MilkTea
{
    [DisallowMultipleComponent]
    public abstract class View : MonoBehaviour, IView
    {
        bool _initialized = false;
        Canvas _canvas;

        [SerializeField]
        private Layer _layer = Layer.Base;
        public virtual Layer layer
        {
            get { return _layer; }
        }

        bool IView.isVisible
        {
            // _canvas is set in Initialize, so these accessors need it to have run first.
            get { return _canvas.enabled; }
            set { _canvas.enabled = value; }
        }

        int IView.viewOrder
        {
            get { return _canvas.sortingOrder; }
            set { _canvas.sortingOrder = value; }
        }

        public void Initialize()
        {
            if (_initialized)
            {
                return;
            }

            _initialized = true;

            gameObject.layer = Const.LayerUI;

            _canvas = this.GetOrAddComponent<Canvas>();
            _canvas.overrideSorting = true;
            _canvas.additionalShaderChannels |= AdditionalCanvasShaderChannels.TexCoord1;

            this.GetOrAddComponent<GraphicRaycaster>();

            OnInit();
        }

        void IView.Show()
        {
            OnShow();
        }
        void IView.Hide()
        {
            OnHide();
        }

        protected virtual void OnInit(){}
        protected virtual void OnShow(){}
        protected virtual void OnHide(){}

        // 快捷呼出自身UI
        public void Show()
        {
            MonoSingleton<UIManager>.Instance.ShowView(this);
        }

        // 快捷关闭自身UI
        public void Close()
        {
            MonoSingleton<UIManager>.Instance.HideView(this);
        }
    }
}
