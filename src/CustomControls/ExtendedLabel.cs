/*
 * Turns a tap on the label into a Clicked event, through a TapGestureRecognizer added in the
 * constructor.
 */
using System;
using Xamarin.Forms;

namespace Connect.Driver.CustomControls
{
    // A label that raises Clicked when tapped.
    public class ExtendedLabel : Label
    {
        public event EventHandler Clicked;

        public ExtendedLabel()
        {
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => Clicked?.Invoke(this, EventArgs.Empty)) });
        }
    }
}
