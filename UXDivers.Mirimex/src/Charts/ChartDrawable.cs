/*
 * Sets up the canvas for chart drawing and passes control to subclasses. Draw sets antialiasing
 * from the owner and resets the theme sequence. It also begins a SemanticCanvas and stores the
 * measured size of "O" in a shared static before calling the subclass's OnDraw. Subclasses call
 * VerifyStartedOrFinished to raise start and finish events from the owner's animation progress.
 */
using Microsoft.Maui.Graphics;
using UXDivers.Mirimex.Licensing;

namespace UXDivers.Mirimex.Charts;

internal abstract class ChartDrawable<TOwner> : IChartDrawable<TOwner>
    where TOwner : ChartBase
{
    /// <summary>
    /// Starts true, so the first check with progress below 1 raises the start event.
    /// </summary>
    protected bool _finished = true;
    
    public event EventHandler? FinishedDrawingEvent;
    public event EventHandler? StartedDrawingEvent;

    protected Brush? BackgroundBrush
    {
        get
        {
            var controlBackgroundColor = Owner.BackgroundColor;
            // A set BackgroundColor takes precedence over the Background brush.
            return controlBackgroundColor != null ? 
                (Brush)controlBackgroundColor : 
                Owner.Background;
        }
    }

    public TOwner Owner { get; }
    
    public ChartDrawable(TOwner owner)
    {
        LicenseVerifier.VerifyFeature(
            LicenseFeatures.Charts,
            LicenseFeatures.PieRingCharts);

        Owner = owner;
    }

   
    
    public void Draw(ICanvas canvas, RectF dirtyRect)
    {
        canvas.Antialias = Owner.EnableAntialias;
        Owner.Theme?.ResetSequence();

        var semanticCanvas = new SemanticCanvas(canvas);
        semanticCanvas.Begin();
        // Set before OnDraw so subclass label layout uses the owner's current label font.
        StringExtensions.CharacterReferenceSize =
            Drawing.MeasureString(canvas, "O", Owner.LabelFontFamily, Owner.LabelFontSize);
        OnDraw(canvas, semanticCanvas, dirtyRect);
    }

    protected abstract void OnDraw(ICanvas canvas, SemanticCanvas semanticCanvas, RectF dirtyRect);
    
    protected virtual void DrawBackground(ICanvas canvas, RectF dirtyRect)
    {
        canvas.SetFillPaint(BackgroundBrush!, dirtyRect);
        canvas.FillRectangle(dirtyRect);
    }

    protected void NotifyStartedDrawing()
    {
        _finished = false;
        StartedDrawingEvent?.Invoke(this, null);
    }
    protected  void NotifyFinishedDrawing()
    {
        _finished = true;
        FinishedDrawingEvent?.Invoke(this, null);
    }
    
    protected void VerifyStartedOrFinished()
    {
        // Example: progress 0.3 with _finished true raises start and clears the flag, so 0.6
        // raises nothing. Progress 1.0 raises finished and sets the flag again.
        if (_finished && Owner.AnimationProgress != 1.0)
            NotifyStartedDrawing();
        
        if (Owner.AnimationProgress == 1.0)
            NotifyFinishedDrawing();
    }
}
