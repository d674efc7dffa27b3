using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ValteMex.NTM.Client.UserControls.ActiveButtons.Themes;

namespace ValteMex.NTM.Client.UserControls.ActiveButtons
{
    /// <summary>The items of an active menu.</summary>
    public interface IActiveItems : IList<IActiveItem>
    {
    }

    /// <summary>A button shown in a form's title area, left of the system buttons.</summary>
    public class ActiveButton : Button, IActiveItem, IThemedItem
    {
        public ActiveButton()
        {
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
            TabStop = false;
        }

        ITheme IThemedItem.Theme { get; set; }
    }

    /// <summary>
    /// The buttons added to one form's title area. The buttons are placed at the top right of the
    /// form, left of where the theme puts the system buttons, and follow the form's size.
    /// </summary>
    public sealed class ActiveMenu : IActiveMenu
    {
        private static readonly Dictionary<Form, ActiveMenu> Menus = new Dictionary<Form, ActiveMenu>();
        private readonly Form _form;
        private readonly ITheme _theme;
        private readonly ActiveItems _items;

        private ActiveMenu(Form form)
        {
            _form = form;
            _theme = new ThemeFactory(form).GetTheme();
            _items = new ActiveItems(this);
            _form.Resize += (sender, args) => Place();
            _form.FormClosed += (sender, args) => Menus.Remove(_form);
        }

        public IActiveItems Items
        {
            get { return _items; }
        }

        public ToolTip ToolTip { get; set; }

        public static IActiveMenu GetInstance(Form form)
        {
            ActiveMenu menu;
            if (!Menus.TryGetValue(form, out menu))
            {
                menu = new ActiveMenu(form);
                Menus.Add(form, menu);
            }

            return menu;
        }

        private void Place()
        {
            var right = _form.ClientSize.Width - _theme.ControlBoxSize.Width - _theme.FrameBorder.Width + _theme.ButtonOffset.X;
            foreach (var button in _items.OfType<ActiveButton>())
            {
                ((IThemedItem)button).Theme = _theme;
                button.Size = _theme.SystemButtonSize;
                right -= button.Width;
                button.Location = new Point(System.Math.Max(0, right), _theme.ButtonOffset.Y);
                if (!_form.Controls.Contains(button))
                {
                    _form.Controls.Add(button);
                }

                button.BringToFront();
                if (ToolTip != null && !string.IsNullOrEmpty(button.Text))
                {
                    ToolTip.SetToolTip(button, button.Text);
                }
            }
        }

        private sealed class ActiveItems : Collection<IActiveItem>, IActiveItems
        {
            private readonly ActiveMenu _menu;

            public ActiveItems(ActiveMenu menu)
            {
                _menu = menu;
            }

            protected override void InsertItem(int index, IActiveItem item)
            {
                base.InsertItem(index, item);
                _menu.Place();
            }

            protected override void RemoveItem(int index)
            {
                var button = this[index] as Control;
                base.RemoveItem(index);
                if (button != null)
                {
                    _menu._form.Controls.Remove(button);
                }

                _menu.Place();
            }
        }
    }
}
