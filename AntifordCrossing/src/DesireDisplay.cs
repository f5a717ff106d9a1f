/*
 * Shows above its owner a single goods icon chosen by name, hidden until a Change message names
 * one of the registered goods.
 */
#region Using Statements

using Indigo;
using Indigo.Graphics;
using Indigo.Inputs;
#endregion
namespace Antiford_Crossing
{
    /// <summary>
    /// This is like a speech bubble that has 1 of many images as a sign of what the person desires.
    /// </summary>
    public class DesireDisplay : Graphiclist
    {
#region Constructors
        public DesireDisplay() : base(new Graphic[] { })
        {
            this.Sprite = this.Add<Spritemap>(new Spritemap(Library.GetTexture("images/goods.png"), 32, 32));
            // Each good is a one-frame animation whose name is the key sent with Change; frames 0
            // to 6 of goods.png follow the order listed.
            Sprite.Add("wheat", FP.Frames(new int[] { 0 }), 1);
            Sprite.Add("wine", FP.Frames(new int[] { 1 }), 1);
            Sprite.Add("book", FP.Frames(new int[] { 2 }), 1);
            Sprite.Add("apple", FP.Frames(new int[] { 3 }), 1);
            Sprite.Add("pear", FP.Frames(new int[] { 4 }), 1);
            Sprite.Add("cash", FP.Frames(new int[] { 5 }), 1);
            Sprite.Add("fish", FP.Frames(new int[] { 6 }), 1);
            this.Sprite.Visible = false;
            // Draws the icon 70 pixels above the owner's origin, centred on that point.
            this.Sprite.Y = -70;
            this.Sprite.CenterOrigin();

            this.AddResponse(Message.Change, OnChange);
        }
#endregion
#region Methods
        private void OnChange(params object[] args)
        {
            // args[0] must be the good's name; when Play returns null the icon is hidden again.
            var frame = this.Sprite.Play(args[0] as string);
            this.Sprite.Visible = frame != null;
        }
#endregion
#region Members
        private Spritemap Sprite;
        #region Messages
        public enum Message
        {
            Change
        }
#endregion
#endregion
    }
}
