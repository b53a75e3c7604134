/*
 * Moves one item between two stacks for undo and redo. It pops from the source, applies the
 * action, then pushes the item onto the destination; an empty source does nothing.
 */
using System;

using System.Collections.Generic;



using UnityEngine;



namespace com.quavalia.vroom
{

public sealed class UndoUtility



{

	#region STATIC FUNCTIONS



	public static void StepUndo( )

	{




	}



	public static void StepRedo( )



	{




	}



	public static void StepExcute< T >( Stack< T > source, Stack< T > destination, Action< T > action ) 



	{



		if( source.Count == 0 )



		{



			return;



		}



		T t = source.Pop();



		action( t );



		destination.Push( t );



	}



	#endregion

}

}
