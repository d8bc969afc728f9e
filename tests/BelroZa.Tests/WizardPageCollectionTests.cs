/*
 * Checks that IndexOf finds pages by the short name of their type.
 */
using Dravenex.Windows.Wizard;

namespace BelroZa.Tests
{
    public class WizardPageCollectionTests
    {
        private class SummaryPage : WizardPage
        {
        }

        [Fact]
        public void IndexOfMatchesTheShortTypeNameAndTheFirstMatchWins()
        {
            WizardPageCollection pages = new WizardPageCollection { new SummaryPage(), new WizardPage(), new WizardPage() };

            Assert.Equal(0, pages.IndexOf("SummaryPage"));
            // SummaryPage derives from WizardPage but is not matched, and of the two WizardPage
            // entries the first, at 1, is returned.
            Assert.Equal(1, pages.IndexOf("WizardPage"));
            Assert.Equal(-1, pages.IndexOf("Dravenex.Windows.Wizard.WizardPage"));
        }
    }
}
