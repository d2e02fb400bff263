/*
 * Describes one differing range with a kind code and a start and length on the right side, the
 * left side and optionally an ancestor side. All values are fixed at construction. The accessors
 * derive end positions and the longest side, and ToString prints the ranges.
 */
namespace com.ibm.team.foundation.core.quickdiff {
    using System;

    public class RangeDifference {
        public const int NOCHANGE = 0;
        public const int ERROR = 5;
        public const int CHANGE = 2;
        /// <summary>
        /// RIGHT and CHANGE share the value 2, so a kind of 2 alone does not tell them apart.
        /// </summary>
        public const int RIGHT = 2;
        public const int CONFLICT = 1;
        public const int LEFT = 3;
        public const int ANCESTOR = 4;
        private readonly int fKind;
        private readonly int fLeftStart;
        private readonly int fLeftLength;
        private readonly int fRightStart;
        private readonly int fRightLength;
        private readonly int lAncestorStart;
        private readonly int lAncestorLength;

        /// <summary>
        /// Right comes before left in the parameter order, and the ancestor start and length stay 0
        /// here.
        /// </summary>
        internal RangeDifference(int kind, int rightStart, int rightLength,
                        int leftStart, int leftLength) {
            this.fKind = kind;
            this.fRightStart = rightStart;
            this.fRightLength = rightLength;
            this.fLeftStart = leftStart;
            this.fLeftLength = leftLength;
        }

        internal RangeDifference(int kind, int rightStart, int rightLength, int leftStart,
                        int leftLength, int ancestorStart, int ancestorLength)
            : this(kind, rightStart, rightLength, leftStart, leftLength) {
            this.lAncestorStart = ancestorStart;
            this.lAncestorLength = ancestorLength;
        }

        public int rightStart() {
            return this.fRightStart;
        }

        public int rightLength() {
            return this.fRightLength;
        }

        /// <summary>
        /// The end is exclusive: start 5 with length 3 gives 8.
        /// </summary>
        public int rightEnd() {
            return this.fRightStart + this.fRightLength;
        }

        public int leftStart() {
            return this.fLeftStart;
        }

        public int leftLength() {
            return this.fLeftLength;
        }

        public int leftEnd() {
            return this.fLeftStart + this.fLeftLength;
        }

        /// <summary>
        /// Counts the ancestor length as well, which is 0 when the five-argument constructor was
        /// used; for right 2, left 4 and ancestor 3 the result is 4.
        /// </summary>
        public int maxLength() {
            return Math.Max(this.fRightLength, Math.Max(
                this.fLeftLength, this.lAncestorLength));
        }

        /// <summary>
        /// Compares the kind and all six positions. Any object that is not a RangeDifference, null
        /// included, falls back to reference equality and gives false. Because the name is
        /// lowercase, this does not override Equals.
        /// </summary>
        public bool equals(Object obj) {
            if (obj is RangeDifference) {
                RangeDifference rd = (RangeDifference)obj;
                return (this.fKind == rd.fKind && this.fLeftStart == rd.fLeftStart
                    && this.fLeftLength == rd.fLeftLength) && (this.fRightStart == rd.fRightStart
                       && this.fRightLength == rd.fRightLength)
                    && (this.lAncestorStart == rd.lAncestorStart && this.lAncestorLength == rd.lAncestorLength);
            }
            return base.Equals(obj);
        }

        public override String ToString() {
            String result = "Left: " + this.toRangeString(this.fLeftStart, this.fLeftLength)
                + " Right: " + this.toRangeString(this.fRightStart, this.fRightLength);
            // The ancestor part appears only when its start or length is positive; without one the
            // output looks like "Left: (3, 2) Right: (5, 0)".
            if ((this.lAncestorLength > 0) || (this.lAncestorStart > 0)) {
                result += " Ancestor: "
                    + this.toRangeString(this.lAncestorStart, this.lAncestorLength);
            }
            return result;
        }

        private String toRangeString(int start, int length) {
            return "(" + start + ", " + length + ")";
        }
    }
}
