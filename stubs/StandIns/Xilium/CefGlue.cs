// Plain stand-in for the Xilium.CefGlue browser engine, which the package registry does not serve
// and which is not rebuilt here: just the types and members the modules call.
namespace Xilium.CefGlue
{
    public enum CefProcessId
    {
        Browser
    }

    public abstract class CefApp
    {
        protected virtual CefRenderProcessHandler GetRenderProcessHandler()
        {
            return null;
        }
    }

    public abstract class CefRenderProcessHandler
    {
        protected virtual void OnFocusedNodeChanged(CefBrowser browser, CefFrame frame, CefDomNode node)
        {
        }
    }

    public class CefBrowser
    {
        /// <summary>
        /// With no browser process behind the stand-in, a message reaches nobody.
        /// </summary>
        public virtual bool SendProcessMessage(CefProcessId target, CefProcessMessage message)
        {
            return false;
        }
    }

    public class CefFrame
    {
    }

    public class CefDomNode
    {
        public bool IsEditable { get; private set; }

        public CefDomNode(bool isEditable)
        {
            IsEditable = isEditable;
        }
    }

    public class CefProcessMessage
    {
        public string Name { get; private set; }

        private CefProcessMessage(string name)
        {
            Name = name;
        }

        public static CefProcessMessage Create(string name)
        {
            return new CefProcessMessage(name);
        }
    }
}
