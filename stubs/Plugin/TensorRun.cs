// Stand-in for the Java drawing classifier plugin that src/TensorFlow/AndroidTensorFlow.cs names.
// No neural network can run here: it scores the drawing's grid against one template a class from
// its plain-text model, and answers on the next frame as the Java side would, by a message to
// receiveInferResult of the object AndroidTensorFlowJavaConnector.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace com.kwaleeplugins.tensorflow
{
	public class TensorRun
	{
		private string[] m_classes;
		private bool[][] m_templates;

		/// <summary>
		/// classes lists one name a line; model holds a grid a class in that order, a row a line,
		/// '#' for a drawn cell.
		/// </summary>
		public void LoadModel( string model, string classes )
		{
			string folder = Path.Combine( AppContext.BaseDirectory, "Plugin" );
			m_classes = File.ReadAllLines( Path.Combine( folder, classes ) ).Where( l => l.Length > 0 ).ToArray();
			string[] rows = File.ReadAllLines( Path.Combine( folder, model ) ).Where( l => l.Length > 0 ).ToArray();
			int size = rows[0].Length;
			m_templates = m_classes.Select( ( c, i ) => string.Concat( rows.Skip( i * size ).Take( size ) ).Select( cell => cell == '#' ).ToArray() ).ToArray();
		}

		/// <summary>
		/// Each class scores the overlap of drawn and template cells over their union; the top
		/// numberResults, highest first, as probabilities that share out the total.
		/// </summary>
		public void Infer( double[] grid, int numberResults )
		{
			double[] scores = m_templates.Select( t => Overlap( grid, t ) ).ToArray();
			double total = Math.Max( scores.Sum(), double.Epsilon );
			var top = m_classes.Select( ( name, i ) => new { name, prob = scores[i] / total } ).OrderByDescending( r => r.prob ).Take( numberResults );
			string json = JsonConvert.SerializeObject( top );
			Engine.NextFrame( () => GameObject.Find( "AndroidTensorFlowJavaConnector" ).SendMessage( "receiveInferResult", json ) );
		}

		private static double Overlap( double[] grid, bool[] template )
		{
			int both = grid.Where( ( cell, i ) => cell > 0 && template[i] ).Count();
			int either = grid.Where( ( cell, i ) => cell > 0 || template[i] ).Count();
			return either == 0 ? 0 : (double)both / either;
		}
	}
}
