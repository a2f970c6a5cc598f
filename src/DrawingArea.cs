/*
 * Pointer down opens a stroke only while Enabled, drag appends to the open stroke, and pointer up
 * closes it whatever Enabled is. A stroke begun before drawing was disabled therefore still ends
 * and raises FinishedStroke. OnProcessDrawing draws every stored stroke onto an 8×8 grid of zeros
 * and ones and asks the model for five results. ClearDrawing drops all strokes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TensorFlow;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Turns touches into strokes while Enabled, and the strokes into the classifier's grid.
/// </summary>
public class DrawingArea : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
	private const int GRID_SIZE = 8;
	private const int NUMBER_RESULTS = 5;

	[SerializeField] private GameObject m_pencil;

	private readonly List<List<Vector2>> m_strokes = new List<List<Vector2>>();
	private List<Vector2> m_stroke;

	public bool Enabled { get; set; }

	/// <summary>
	/// Infer needs the model, and nothing else loads it.
	/// </summary>
	private void Awake()
	{
		TensorModel.loadModel( "model.txt", "classes.txt" );
	}

	public void OnPointerDown( PointerEventData eventData )
	{
		if( Enabled )
		{
			m_stroke = new List<Vector2> { eventData.position };
			m_strokes.Add( m_stroke );
			m_pencil.SetActive( true );
			GameEvents.SendStartedStroke();
		}
	}

	public void OnDrag( PointerEventData eventData )
	{
		// m_stroke is null before any pointer down and after an up or a clear, so drags outside a
		// stroke are ignored.
		if( Enabled && m_stroke != null )
		{
			m_stroke.Add( eventData.position );
		}
	}

	public void OnPointerUp( PointerEventData eventData )
	{
		if( m_stroke != null )
		{
			m_stroke = null;
			GameEvents.SendFinishedStroke();
		}
	}

	public void ClearDrawing()
	{
		m_strokes.Clear();
		m_stroke = null;
	}

	public void HidePencil()
	{
		m_pencil.SetActive( false );
	}

	/// <summary>
	/// Marks each cell that a stroke passes through, on a square grid over the strokes' bounds,
	/// rows from the top.
	/// </summary>
	public void OnProcessDrawing()
	{
		List<Vector2> points = m_strokes.SelectMany( s => s ).ToList();
		if( points.Count == 0 )
		{
			return;
		}
		float minX = points.Min( p => p.x ), maxX = points.Max( p => p.x );
		float minY = points.Min( p => p.y ), maxY = points.Max( p => p.y );
		// Taking at least 1 avoids a division by zero for a single point. For x from 200 to 400
		// and y fixed at 300, size is 200, left is 200 and top is 400.
		float size = Math.Max( Math.Max( maxX - minX, maxY - minY ), 1f );
		float left = ( minX + maxX - size ) / 2f, top = ( minY + maxY + size ) / 2f;

		double[] grid = new double[GRID_SIZE * GRID_SIZE];
		foreach( List<Vector2> stroke in m_strokes )
		{
			for( int i = 0; i < stroke.Count; i++ )
			{
				// At i = 0 the first point pairs with itself, so a one-point stroke still marks
				// its cell.
				Vector2 from = stroke[Math.Max( i - 1, 0 )], to = stroke[i];
				// Keeps each sample under half a cell from the last. A 200-unit segment with size
				// 200 gives 200·8·2/200 + 1 = 17 steps of about 11.8 units, against 12.5 for half
				// a cell.
				int steps = (int)( ( Math.Abs( to.x - from.x ) + Math.Abs( to.y - from.y ) ) * GRID_SIZE * 2 / size ) + 1;
				for( int step = 0; step <= steps; step++ )
				{
					float x = from.x + ( to.x - from.x ) * step / steps, y = from.y + ( to.y - from.y ) * step / steps;
					// A point on the right or bottom edge computes index 8, which is clamped to 7.
					int column = Math.Min( (int)( ( x - left ) / size * GRID_SIZE ), GRID_SIZE - 1 );
					int row = Math.Min( (int)( ( top - y ) / size * GRID_SIZE ), GRID_SIZE - 1 );
					grid[row * GRID_SIZE + column] = 1;
				}
			}
		}
		TensorModel.Infer( grid, NUMBER_RESULTS );
	}
}
