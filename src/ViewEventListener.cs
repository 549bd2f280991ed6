/*
 * Gives each GameObject one listener holding six optional callbacks for the show, hide and exit
 * phases; callers assign delegates, then call the matching trigger method, which passes the host
 * GameObject to the callback.
 */
using UnityEngine;

public class ViewEventListener : MonoBehaviour
{
    /// <summary>
    /// Returns the existing component or adds one, so repeated calls on the same object share one
    /// set of callbacks instead of stacking listeners.
    /// </summary>
    public static ViewEventListener get( GameObject obj )
    {
        ViewEventListener results = obj.GetComponent<ViewEventListener>();
        if ( null == results )
        {
            results = obj.AddComponent<ViewEventListener>();
        }
        return results;
    }

    public delegate void Callback( GameObject obj );
    
    public Callback beforeShow = null;
    public Callback onShow = null;
    public Callback beforeHide = null;
    public Callback onHide = null;
    public Callback beforeExit = null;
    public Callback onExit = null;
    
    public void triggerBeforeShow()
    {
        triggerEvent( beforeShow );
    }
    public void triggerOnShow()
    {
        triggerEvent( onShow );
    }
    public void triggerBeforeHide()
    {
        triggerEvent( beforeHide );
    }
    public void triggerOnHide()
    {
        triggerEvent( onHide );
    }
    public void triggerBeforeExit()
    {
        triggerEvent( beforeExit );
    }
    public void triggerOnExit()
    {
        triggerEvent( onExit );
    }

    /// <summary>
    /// Unassigned callbacks are skipped, so triggering a phase that has no subscriber does nothing.
    /// </summary>
    void triggerEvent( Callback callback )
    {
        if ( null != callback )
        {
            callback( gameObject ); 
        }
    }
}
