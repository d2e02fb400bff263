namespace com.ibm.team.foundation.core.quickdiff {
	using System;
	
	/// <summary>
	/// Compares two sequences through ILCSInput. Matched positions are stored per index of the
	/// first sequence, and -1 means that position has no partner.
	/// </summary>
	public class LCS {
		private static double TOO_LONG= 10000000;
		private static double POW_LIMIT= 1.5;
		private int max_differences;
		private int[][] result;
		
		private readonly ILCSInput input_;
		
		
		public static LCS lcs(ILCSInput input) {
			return new LCS(input);
		}
		
		protected LCS(ILCSInput input) {
			this.input_= input;
			this.result= longestCommonSubsequence(input);
		}
		
		public int length() {
			int count= 0;
			foreach (int index in result[0])
				if (index != -1)
					count++;
			return count;
		}
		public int[] getLCSIndices1() {
			return result[0];
		}
		public int[] getLCSIndices2() {
			return result[1];
		}
		
		private int[][] longestCommonSubsequence(ILCSInput input) {
			int n1= input.length1();
			int n2= input.length2();
			
			if (n1 == 0 || n2 == 0)
				return new int[][] { new int[0], new int[0] };
			
			// Cap on the edit count searched, e.g. n1 = 3, n2 = 4 gives 4.
			max_differences= (n1 + n2 + 1) / 2;
			
			// The product is taken in double so that large lengths cannot overflow int. For n1 =
			// n2 = 4000 the product is 16,000,000, above the limit, so the cap of 4000 drops to
			// 63.
			if (n1 * (double)n2 > TOO_LONG)
				max_differences= (int) Math.Pow(max_differences, .5);
			
			// Both rows have n1 entries, because row 1 is also indexed by the position in the
			// first sequence.
			int[][] lcs= new int[2][];
			lcs[0]= new int[n1];
			lcs[1]= new int[n1];
			
			int i= n1;
			while (--i >= 0)
				lcs[0][i]= lcs[1][i]= -1;
			int min= Math.Min(n1, n2);
			
			int head;
			// A shared prefix maps each index to itself.
			for (head= 0; head < min && input.match(input.get1(head), input.get2(head)); head++) {
				lcs[0][head]= head;
				lcs[1][head]= head;
			}
			
			int tail1, tail2;
			// Stops at head so the matched tail never overlaps the matched prefix. For identical
			// inputs it ends at once.
			for (tail1= n1 - 1, tail2= n2 - 1; tail1 >= head && tail2 >= head && input.match(input.get1(tail1), input.get2(tail2)); tail1--, tail2--) {
				lcs[0][tail1]= tail1;
				lcs[1][tail1]= tail2;
			}
			
			lcs_rec(input, head, tail1, head, tail2, new int[2, 2 * max_differences + 2], new int[3], lcs);
			
			return lcs;
		}
		
		/// <summary>
		/// Skips -1 entries. Where the item after the previous kept index equals the next match,
		/// the match moves up to that index, so equal runs are kept together. The array must hold
		/// at least len matched entries.
		/// </summary>
		private int[] compactAndShiftLCS(int[] lcs, int len, ILCSInput input, bool firstSeq) {
			int[] returnLCS= new int[len];
			
			if (len == 0)
				return returnLCS;
			
			int i= 0;
			while (lcs[i] == -1)
				++i;
			returnLCS[0]= lcs[i];
			++i;
			
			for (int resIndex= 1; resIndex < len; ++resIndex) {
				while (lcs[i] == -1)
					++i;
				if (firstSeq ? input.match(input.get1(returnLCS[resIndex - 1] + 1), input.get1(lcs[i])) : input.match(input.get2(returnLCS[resIndex - 1] + 1), input.get2(lcs[i])))
					returnLCS[resIndex]= returnLCS[resIndex - 1] + 1;
				else
					returnLCS[resIndex]= lcs[i];
				++i;
			}
			
			return returnLCS;
		}
		
		/// <summary>
		/// Divide and conquer: matches the middle snake, then solves the parts before and after it.
		/// Returns the number of matches added.
		/// </summary>
		private int lcs_rec(ILCSInput input, int bottoml1, int topl1, int bottoml2, int topl2, int[,] V, int[] snake, int[][] lcs) {
			if (bottoml1 > topl1 || bottoml2 > topl2)
				return 0;
			int D= find_middle_snake(input, bottoml1, topl1, bottoml2, topl2, V, snake);
			int length= snake[2];
			int down1= snake[0];
			int down2= snake[1];
			for (int i= 0; i < length; i++) {
				lcs[0][down1 + i]= down1 + i;
				lcs[1][down1 + i]= down2 + i;
			}
			// More than one edit left, so both sides of the snake still need solving.
			if (D > 1) {
				return length + lcs_rec(input, bottoml1, down1 - 1, bottoml2, down2 - 1, V, snake, lcs) + lcs_rec(input, down1 + length, topl1, down2 + length, topl2, V, snake, lcs);
			} else if (D == 1) {
				int edits= Math.Min(down1 - bottoml1, down2 - bottoml2);
				for (int i= 0; i < edits; i++) {
					lcs[0][bottoml1 + i]= bottoml1 + i;
					lcs[1][bottoml1 + i]= bottoml2 + i;
				}
				return edits + length;
			} else {
				/* no more edits and no more diagonals */
				return length;
			}
		}
		
		/// <summary>
		/// Searches forward and backward at once until the two paths overlap. Returns the edit
		/// count and leaves the snake start and length in snake. V needs width of at least 2 * max
		/// + 2.
		/// </summary>
		private int find_middle_snake(ILCSInput input, int bottoml1, int topl1, int bottoml2, int topl2, int[,] V, int[] snake) {
			
			// Look for the middle diagonal of the edit graph.
			
			// some shortcuts
			int length1= topl1 - bottoml1 + 1; // n
			int length2= topl2 - bottoml2 + 1; // m
			int deltaLength= length1 - length2; // x2 - x1
			// Named odd, but true when the length difference is even. The overlap is then tested
			// in the backward pass.
			bool odd= (deltaLength & 1) != 1;
			int max= Math.Min(max_differences, (length1 + length2 + 1) / 2); // (n + m + 1) / 2
			int evenOdd= length2 & 1; // m % 2
			int RorL= length1 & 1; // n % 2
			int minLowerRightDiag= -length2; // -m
			int maxUpperRightDiag= length1; // n
			int minUpperLeftDiag= -length1; // -n
			int maxLowerRightDiag= length2; // m
			
			V[0, max + 1]= 0;
			V[1, max - 1]= length1;

			for (int edits= 0; edits <= max; edits++) {
				
				/* go in forward (increasing) direction */
				int startDiag= Math.Max(evenOdd + minLowerRightDiag, -edits);
				int endDiag= Math.Min(maxUpperRightDiag, edits);
				evenOdd= 1 - evenOdd;
				
				for (int downRight= startDiag; downRight <= endDiag; downRight += 2) {
					
					// Find a point thats furthest along a given diagonal
					int currentLine;
					// Continue from whichever neighbouring diagonal got further. At the lower edge
					// only the upper one exists.
					if (downRight == -edits || (downRight != edits && V[0, max + downRight - 1] < V[0, max + downRight + 1])) { // get next line number
						currentLine= V[0, max + downRight + 1]; // line from diagonal above
					} else {
						currentLine= V[0, max + downRight - 1] + 1; // line from diagonal below
					}
					int currentColumn= currentLine - downRight;
					
					snake[0]= currentLine + bottoml1;
					snake[1]= currentColumn + bottoml2;
					snake[2]= 0;
					
					/* Slide down the snake */
					while (currentLine < length1 && currentColumn < length2 && input.match(input.get1(currentLine + bottoml1), input.get2(currentColumn + bottoml2))) {
						currentLine++;
						currentColumn++;
						snake[2]+= 1;
					}
					
					V[0, max + downRight]= currentLine;
					
					// Once a diagonal reaches the end of a sequence, the search bounds shrink so
					// later rounds skip it.
					if (!odd && downRight >= deltaLength - edits + 1 && downRight <= deltaLength + edits - 1 && currentLine >= V[1, max + downRight - deltaLength])
						return 2 * edits - 1;
					else if (currentLine >= length1 && maxUpperRightDiag > downRight - 1) 
						maxUpperRightDiag= downRight - 1;
					else if (currentColumn >= length2) {
						minLowerRightDiag= downRight + 1;
						evenOdd= 0;
					}
				}
				
				/* go in backward (decreasing) direction */
				int startUpDiag= Math.Max(RorL + minUpperLeftDiag, -edits);
				endDiag= Math.Min(maxLowerRightDiag, edits);
				RorL= 1 - RorL;
				
				for (int upLeft= startUpDiag; upLeft <= endDiag; upLeft += 2) {
					int currentLine;
					if (upLeft == edits || (upLeft != -edits && V[1, max + upLeft - 1] < V[1, max + upLeft + 1])) // get next line number
						currentLine= V[1, max + upLeft - 1];
					else 
						currentLine= V[1, max + upLeft + 1] - 1;
					int currentColumn= currentLine - upLeft - deltaLength; 
					snake[2]= 0;
					
					while (currentLine > 0 && currentColumn > 0 && input.match(input.get1(currentLine - 1 + bottoml1), input.get2(currentColumn - 1 + bottoml2))) {
						currentLine--;
						currentColumn--;
						snake[2]+= 1;
					}
					
					V[1, max + upLeft]= currentLine;
					
					if (odd && upLeft >= -deltaLength - edits && upLeft <= edits - deltaLength && currentLine <= V[0, max + upLeft + deltaLength]) {
						snake[0]= bottoml1 + currentLine;
						snake[1]= bottoml2 + currentColumn;
						return 2 * edits;
					} else if (currentLine <= 0) {
						minUpperLeftDiag= upLeft + 1;
						RorL= 0;
					} else if (currentColumn <= 0 && maxLowerRightDiag > upLeft - 1) {
						maxLowerRightDiag= upLeft - 1;
					}
				}
			}
			
			int[] progress= findMostProgress(length2, length1, max, V);
			
			snake[0]= bottoml1 + progress[0];
			snake[1]= bottoml2 + progress[1];
			snake[2]= 0;
			
			// Past the cap no overlap was found. Any value above 1 makes lcs_rec split around the
			// furthest point reached, with an empty snake.
			return 5;
		}
		/**
		* Tries to find the forward D-path which makes the most progress.
		* 
		* @param M
		*            length of first sequence
		* @param N
		*            length of second sequence
		* @param limit
		*            the maximum number of differences
		* @param V
		*            the initialized vector
		* @return the coordinates of the point reached in <code>{a, b, l}</code>
		*/
		
		private static int[] findMostProgress(int M, int N, int limit, int[,] V) {
			// Called with M as length2 and N as length1.
			int diagDistance= N - M; // x2 - x1
			
			int minLowerRightDiag;
			if ((M & 1) == (limit & 1)) // m % 2 == max % 2
				minLowerRightDiag= Math.Max(-M, -limit); // -m vs. -max
			else
				minLowerRightDiag= Math.Max(1 - M, -limit); // 1 - m vs. -max
			int maxUpperRightDiag= Math.Min(N, limit); // n vs max
			
			int minUpperLeftDiag;
			if ((N & 1) == (limit & 1)) // n % 2 == max % 2
				minUpperLeftDiag= Math.Max(-N, -limit); // -n vs -max
			else
				minUpperLeftDiag= Math.Max(1 - N, -limit); // 1 - n vs. -max
			int maxLowerRightDiag= Math.Min(M, limit); // m vs. max
			
			int[][] progress= new int[Math.Max(maxUpperRightDiag - minLowerRightDiag, maxLowerRightDiag - minUpperLeftDiag) / 2 + 1][];
			for (int p= 0; p < progress.Length; p++)
				progress[p]= new int[3];
			int progressCounter= 0;
			/*... information coming from below ... */
			for (int downRight= minLowerRightDiag; downRight <= maxUpperRightDiag; downRight += 2) {
				/* get next line number */
				int lineFromAbove= V[0, limit + downRight];
				int columnFromAbove= lineFromAbove - downRight;
				
				if (lineFromAbove <= N && columnFromAbove <= M) {
					/* match coordinates can be out of bounds in the above direction */
					int pathLength= lineFromAbove + columnFromAbove;
					
					// Distance is line plus column. Points that tie are collected.
					if (pathLength > progress[0][2]) {
						/* new progress */
						progressCounter= 0;
						progress[0][0]= lineFromAbove;
						progress[0][1]= columnFromAbove;
						progress[0][2]= pathLength;
					} else if (pathLength == progress[0][2]) {
						/* equal progress */
						progressCounter+= 1;
						progress[progressCounter][0]= lineFromAbove;
						progress[progressCounter][1]= columnFromAbove;
						progress[progressCounter][2]= pathLength;
					}
				}
			}
			
			/* looking from bottom to top, we can stop as soon as we find progress */
			bool found= true;
			for (int upLeft= minUpperLeftDiag; upLeft <= maxLowerRightDiag; upLeft += 2) {
				/* get next line number */
				int lineFromBelow= V[1, limit + upLeft];
				int columnFromBelow= lineFromBelow - upLeft - diagDistance;
				
				if (lineFromBelow >= 0 && columnFromBelow >= 0) {
					int pathLength= N - lineFromBelow + M - columnFromBelow;
					
					/* match coordinates can be out of bounds in the above direction */
					if (pathLength > progress[0][2]) {
						/* new progress */
						progressCounter= 0;
						found= false;
						progress[0][0]= lineFromBelow;
						progress[0][1]= columnFromBelow;
						progress[0][2]= pathLength;
					} else if (pathLength == progress[0][2] && !found) {
						/* equal progress */
						progressCounter+= 1;
						progress[progressCounter][0]= lineFromBelow;
						progress[progressCounter][1]= columnFromBelow;
						progress[progressCounter][2]= pathLength;
					}
				}
			}
			// Of several equally far points, the middle one is chosen.
			return progress[progressCounter / 2];
		}
		
		public ILCSInput getInput() {
			return input_;
		}
	}
}
