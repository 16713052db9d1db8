using System.Collections.Generic;
using System;

/// <summary>
/// Draws without repeats by swapping a random pick from the undrawn front of the list into the
/// back. The drawn tail then needs no separate reshuffle pass.
/// </summary>
public class ShuffleBag<T> 
{
	#region Variables
	/// <summary>
    /// A list of the data stored in the bag
    /// </summary>
	private List<T> data;
	
	/// <summary>
    /// The item that can currently be drawn (for retrieving items reference)
    /// </summary>
	private T currentItem;
	private Random random = new Random();
	
	/// <summary>
    /// The max index of the current bag
    /// </summary>
	private int currentPosition = -1;
	#endregion

	
	#region Constructors & Accessors
	public ShuffleBag() {
		data = new List<T>();
	}

	private int Capacity{ get { return data.Capacity; } }

	public int Size{ get { return data.Count; } }
	#endregion

	
	#region Public Methods
	/*****************************************
	 * Adds an item to the bag @amount times
	 * Params: item, amount
	 * Return: NULL
	 *************************************** */
	public void Add(T item, int amount) {
		for (int i = 0; i < amount; i++) {
			this.data.Add(item);
		}

		//Resets the current position to the max, to allow adding new items to a "drained" bag
		currentPosition = Size - 1;
	}
	
	/*****************************************
	 * Fetches the next item in the bag
	 * Params: NULL
	 * Return: T - Item of type T
	 *************************************** */
	public T Next() {
		// With one or no undrawn slots left, the bag refills by resetting the position and hands
		// out the first item. An empty bag throws here.
		if (currentPosition < 1) {
			currentPosition = Size - 1;
			currentItem = data[0];
			return currentItem;
		}
		
		// Picks from 0..currentPosition-1 and swaps the pick into currentPosition. Example: Size
		// 4, position 3: pos is 0..2, moves to index 3, position becomes 2.
		int pos = random.Next(currentPosition);
		currentItem = data[pos];
		data[pos] = data[currentPosition];
		data[currentPosition] = currentItem;
		currentPosition--;
		return currentItem;
	}
	#endregion
}
