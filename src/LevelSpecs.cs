/*
 * Supplies per-level move counts and lane vehicle capacities from a fixed 60-row table, and falls
 * back to defaults past its end. Rows are indexed by level minus one; columns 0 to 2 are read as
 * lane capacities and column 3 as the move count.
 */
using UnityEngine;

public class LevelSpecs : MonoBehaviour {

	private static int[] ExtraStartMoves = {4, 2, 2, 3, 4, 0};
	private static int[,] LevelValues = {
	    {2, 2, 2, 6},
	    {2, 2, 2, 5},
	    {2, 2, 3, 6},
	    {2, 3, 2, 5},
	    {3, 3, 2, 6},
	    
	    {3, 3, 3, 6},
	    {3, 3, 3, 7},
	    {4, 3, 2, 6},
	    {3, 4, 3, 6},
	    {2, 3, 4, 6},
	    
	    {3, 4, 2, 6},
	    {4, 2, 3, 7},
	    {4, 2, 4, 8},
	    
	    {2, 4, 4, 9},
	    {4, 4, 4, 9},
	    {4, 4, 5, 9},
	    {5, 4, 4, 9},
	    {4, 5, 4, 9},
	    {4, 5, 5, 9},
	    
	    {2, 4, 3, 6},
	    {5, 2, 4, 7},
	    {4, 3, 4, 7},
	    {5, 2, 4, 8},
	    {5, 5, 3, 9},
	    
	    {5, 4, 5, 9},
	    {4, 5, 5, 9},
	    {5, 4, 5, 9},
	    {5, 5, 4, 9},
	    {4, 5, 6, 9},
	    
	    {5, 2, 3, 9},
	    {2, 3, 5, 8},
	    {5, 4, 2, 8},
	    {6, 2, 4, 9},
	    {3, 4, 5, 9},
	    
	    {5, 4, 3, 8},
	    {6, 5, 3, 7},
	    {6, 3, 5, 7},
	    {6, 4, 4, 7},
	    {3, 6, 6, 9},
	    
	    {3, 4, 5, 9},
	    {5, 3, 4, 9},
	    {4, 5, 3, 9},
	    {5, 3, 5, 8},
	    {3, 5, 5, 8},
	    
	    {4, 5, 4, 8},
	    {5, 5, 5, 8},
	    {5, 5, 5, 8},
	    {5, 6, 5, 8},
	    {6, 5, 6, 8},
	    
	    {4, 5, 6, 11},
	    {6, 4, 5, 10},
	    {6, 5, 4, 10},
	    {6, 5, 6, 10},
	    {5, 6, 6, 10},
	    
	    {6, 6, 6, 9},
	    {6, 6, 6, 9},
	    {6, 6, 6, 9},
	    {6, 6, 6, 9},
	    {6, 6, 6, 9},
	    
		{6, 6, 6, 8},
	};

	public int GetMovesForLevel(int level) {

        if (level > LevelValues.GetLength(0)) {
            return 10; // something is wrong
        }

        int ExtraMoves = 0;
        // Starting a run at this level adds a bonus chosen by its tens digit. For example, level
        // 20 reads 6 moves from row 19 and adds ExtraStartMoves[1] = 2, giving 8.
        if (level == GameManager.StartFromLevel && level > 1) {
            ExtraMoves = ExtraStartMoves[level / 10 - 1];
        }

        return LevelValues[level - 1, 3] + ExtraMoves;
	}

    public int GetVehicleCapacityForLevel(int level, int lane)
    {
        if (level > LevelValues.GetLength(0))
        {
            return GetRandomCapacity();
        }

        return LevelValues[level - 1, lane];
    }

    public int GetRandomCapacity() {
        // The float overload of Random.Range can return 6 itself, so the floor may reach 6 and is
        // clamped, which keeps the result between 1 and 6.
        int rnd =  (int) Mathf.Floor(Random.Range(0f, 6f));
        if (rnd > 5) {
            rnd = 5;
        }
        return rnd + 1;
	}

	public bool ItsTimeForOctopus(int level) {
	    // True for every third level: 3, 6, 9 and so on.
	    return level % 3 == 0;
	}

}
