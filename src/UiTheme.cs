/*
 * Holds the shared look of the forms: a colour palette read from HTML colour strings once when the
 * type is first used, a font factory with fallbacks, and two button factories. The hover button
 * paints itself completely: a per-button flag set by mouse enter and leave picks the gradient
 * through Gradyan, and disabled buttons get a flat grey fill. The outline button uses the standard
 * flat-style painting with a thin border and a hover background.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Localization;

namespace Activation;

internal static class UiTheme
{
    public static readonly Color BrandColor = ColorTranslator.FromHtml(StringTable.GetText308());
    public static readonly Color AccentColor = ColorTranslator.FromHtml(StringTable.GetText309());
    public static readonly Color HoverColor = ColorTranslator.FromHtml(StringTable.GetText310());
    public static readonly Color PressedColor = ColorTranslator.FromHtml(StringTable.GetText311());
    public static readonly Color BorderColor = ColorTranslator.FromHtml(StringTable.GetText312());
    public static readonly Color TitleColor = ColorTranslator.FromHtml(StringTable.GetText313());
    public static readonly Color MutedTextColor = ColorTranslator.FromHtml(StringTable.GetText314());
    /// <summary>
    /// The background is fixed white rather than read from the string table like the other colours.
    /// </summary>
    public static readonly Color BackgroundColor = Color.White;
    public static readonly Color SuccessColor = ColorTranslator.FromHtml(StringTable.GetText315());
    public static readonly Color ButtonTextColor = ColorTranslator.FromHtml(StringTable.GetText316());
    public static readonly Color ErrorColor = ColorTranslator.FromHtml(StringTable.GetText317());
    public static readonly Color InfoColor = ColorTranslator.FromHtml(StringTable.GetText318());
    public static readonly Color OutlineColor = ColorTranslator.FromHtml(StringTable.GetText319());
    public static readonly Color GradientStartColor = ColorTranslator.FromHtml(StringTable.GetText320());
    public static readonly Color DisabledColor = ColorTranslator.FromHtml(StringTable.GetText321());
    public static readonly Color LinkColor = ColorTranslator.FromHtml(StringTable.GetText322());
    public static readonly Color NetworkInfo = ColorTranslator.FromHtml(StringTable.GetText323());

    /// <summary>
    /// Tries the three family names in order. When a requested family is not installed, GDI+
    /// quietly substitutes another one, so comparing f.Name with the requested name detects this.
    /// Substituted fonts are disposed and the next name is tried. If none match, the generic
    /// sans-serif family is used with the same size and style.
    /// </summary>
    public static Font CreateFont(float boyut, FontStyle stil = System.Drawing.FontStyle.Regular)
    {
        string[] adaylar = { StringTable.GetText304(), StringTable.GetText305(), StringTable.GetText306() };
        foreach (var ad in adaylar)
        {
            try
            {
                var f = new Font(ad, boyut, stil);
                if (string.Equals(f.Name, ad, StringComparison.OrdinalIgnoreCase))
                    return f;
                f.Dispose();
            }
            catch { /* yok */ }
        }
        return new Font(FontFamily.GenericSansSerif, boyut, stil);
    }

    public static void Gradyan(Graphics g, Rectangle c, bool yumusak)
    {
        // LinearGradientBrush throws for a rectangle with zero width or height, so empty areas
        // return without drawing.
        if (c.Width <= 0 || c.Height <= 0) return;
        // The hovered state uses the Accent to Hover gradient, and the normal state uses
        // GradientStartColor to Accent.
        var a = yumusak ? AccentColor : GradientStartColor;
        var b = yumusak ? HoverColor : AccentColor;
        // ForwardDiagonal runs the gradient from the top-left corner to the bottom-right corner.
        // The brush is disposed after the fill.
        using var br = new LinearGradientBrush(c, a, b, LinearGradientMode.ForwardDiagonal);
        g.FillRectangle(br, c);
    }

    public static Button CreateHoverButton(string metin)
    {
        var b = new Button
        {
            Text = metin,
            Font = CreateFont(11f, System.Drawing.FontStyle.Bold),
            ForeColor = Color.White,
            FlatStyle = FlatStyle.Flat,
            Height = 46,
            Cursor = Cursors.Hand,
            UseVisualStyleBackColor = false,
            BackColor = AccentColor
        };
        b.FlatAppearance.BorderSize = 0;
        // This captured flag belongs to this one button. The mouse handlers flip it and invalidate
        // the button, and the Paint handler reads it to choose the hovered or normal gradient.
        bool uzeri = false;
        b.MouseEnter += (_, _) => { uzeri = true; b.Invalidate(); };
        b.MouseLeave += (_, _) => { uzeri = false; b.Invalidate(); };
        // The handler paints over the entire client area, so the default button face and text
        // never show. Disabled buttons get a light grey fill with darker grey text. Enabled
        // buttons get the gradient with white text centred on both axes.
        b.Paint += (_, e) =>
        {
            if (!b.Enabled)
            {
                using var d = new SolidBrush(Color.FromArgb(229, 231, 235));
                e.Graphics.FillRectangle(d, b.ClientRectangle);
                TextRenderer.DrawText(e.Graphics, b.Text, b.Font, b.ClientRectangle,
                    Color.FromArgb(156, 163, 175),
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                return;
            }
            Gradyan(e.Graphics, b.ClientRectangle, uzeri);
            TextRenderer.DrawText(e.Graphics, b.Text, b.Font, b.ClientRectangle,
                Color.White,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        };
        // A change in Enabled triggers a repaint, so the grey disabled look appears or disappears
        // immediately.
        b.EnabledChanged += (_, _) => b.Invalidate();
        b.Cursor = Cursors.Hand;
        return b;
    }

    public static Button CreateOutlineButton(string metin)
    {
        var b = new Button
        {
            Text = metin,
            Font = CreateFont(10.5f, System.Drawing.FontStyle.Regular),
            ForeColor = ButtonTextColor,
            FlatStyle = FlatStyle.Flat,
            Height = 40,
            Cursor = Cursors.Hand,
            BackColor = Color.White
        };
        // The border is one pixel in OutlineColor. The hover background comes from GetText307
        // rather than from the palette fields above.
        b.FlatAppearance.BorderColor = OutlineColor;
        b.FlatAppearance.BorderSize = 1;
        b.FlatAppearance.MouseOverBackColor = ColorTranslator.FromHtml(StringTable.GetText307());
        return b;
    }
}
