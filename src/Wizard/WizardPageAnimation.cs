namespace Dravenex.Windows.Wizard
{
    // Determines what animation to perform when changing pages
    public enum WizardPageAnimation
    {
        // No animation
        None,
        // Page cross-fades into view
        Fade,
    }

}
