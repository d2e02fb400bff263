namespace com.ibm.team.scm.ui.validations
{
    /// <summary>
    /// Accepts the text of a whole number from 1 up to the maximum given.
    /// </summary>
    public class MaxIntValidationRule : PosIntValidationRule
    {
        private readonly int maximum;

        public MaxIntValidationRule(int maximum)
        {
            this.maximum = maximum;
        }

        protected override bool IsInRange(int value)
        {
            return value > 0 && value <= maximum;
        }
    }
}
