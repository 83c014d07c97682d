/*
 * Checks that each full round of size non-negative values is lexicographically smaller than the
 * round before, comparing one position per call. With a previous round of (2,5), the round (2,4)
 * passes at its second value, while (2,5) fails.
 */
namespace Ralroza
{
    public sealed class _eVariant
  {
    private int size;
    private int index;
    private int[] list;
    private bool checking;
    public _eVariant(int s){ size = s; index = 0; list = new int[s]; checking = false;}
    public bool check(int val)
      { if (val < 0) return false;
            if (checking)
            { if (val < list[index]) {checking = false;} 
              else if (val > list[index] || index == size -1) return false;
        }
            list[index] = val; index++;
            if (index == size) {index = 0; checking = true;}   
            return true;
      }
    public bool check(bool val)
      { return check(val ? 1 : 0); }
        public void cannotEvaluate()
            { checking = false; index++;
              if (index == size) {index = 0; checking = true;}   
            }
    }
}
