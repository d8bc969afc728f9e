/*
 * A list of wizard pages that can also find a page by the simple name of its runtime type.
 */
using System.Collections.Generic;

namespace Dravenex.Windows.Wizard
{
    public class WizardPageCollection : List<IWizardPage>
    {
        /// <summary>
        /// Returns the index of the first page whose type Name equals typeName exactly, ignoring
        /// the namespace, or -1 when none matches.
        /// </summary>
        public int IndexOf(string typeName)
        {
            int retVal = -1;
            for(int n = 0; n < Count; n++) {
                IWizardPage p = this[n];
                if(p.GetType().Name == typeName) {
                    retVal = n;
                    break;
                }
            }
            return retVal;
        }
    }

}
