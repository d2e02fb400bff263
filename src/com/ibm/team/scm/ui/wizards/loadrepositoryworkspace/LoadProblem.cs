/*
 * Holds one read-only label that describes a problem found while validating a load.
 */
namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace
{
    public class LoadProblem
    {
        private readonly string label; 

        public LoadProblem(string label) {
            this.label = label;
        }

        public string Label {
            get {
                return label;
            }
        }
    }

}
