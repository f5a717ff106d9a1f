/*
 * Wraps an SFML vertex array as a Graphic. Vertices are appended through the Add overloads, and
 * the whole array is set as the render job's drawable, so Render only submits that job. Primitives
 * holds SFML's own PrimitiveType values, and the nested Vertex struct carries position, texture
 * coordinate and color into Add.
 */
using SFML.Graphics;
using SFML.Window;

using Color = Indigo.Graphics.Color;
using Point = Indigo.Core.Point;
using Texture = Indigo.Content.Texture;

using Indigo.Rendering;
using Indigo.Content;

namespace Indigo.Graphics {
	public class VertexArray : Graphic {
		SFML.Graphics.VertexArray vertexArray;

		/// <summary>
		/// SFML sizes the array to this count up front and Append adds after those vertices, so
		/// callers that fill only by Add clear first.
		/// </summary>
		public VertexArray(Primitives primitive, int reserveCount) {
			vertexArray = new SFML.Graphics.VertexArray((PrimitiveType)primitive, (uint)reserveCount);
			// The job draws this SFML array itself, so vertices appended later appear at the next
			// submit with no extra step.
			RenderJob.Drawable = vertexArray;
		}

		public VertexArray(Primitives primitive) : this(primitive, 0) { }
		public VertexArray(Texture texture, Primitives primitive, int reserveCount) : this(primitive, reserveCount) {
			RenderJob.Texture = texture;
		}

		public void Clear() {
			vertexArray.Clear();
		}

		public void Add(float x, float y, Color color, float u, float v) {
			vertexArray.Append(new SFML.Graphics.Vertex(new Vector2f(x, y), (SFML.Graphics.Color)color, new Vector2f(u, v)));
		}

		public void Add(float x, float y, float u, float v) {
			// Without a color, SFML gives the vertex white; u and v are texture pixels.
			vertexArray.Append(new SFML.Graphics.Vertex(new Vector2f(x, y), new Vector2f(u, v)));
		}

		public void Add(float x, float y, Color color) {
			vertexArray.Append(new SFML.Graphics.Vertex(new Vector2f(x, y), (SFML.Graphics.Color)color));
		}

		public void Add(float x, float y) {
			vertexArray.Append(new SFML.Graphics.Vertex(new Vector2f(x, y)));
		}

		/// <summary>
		/// Each vertex goes through the five-argument Add, so the struct's own defaults of white
		/// and UV 0,0 are passed explicitly.
		/// </summary>
		public void Add(params Vertex[] vertices) {
			for (int i = 0; i < vertices.Length; i++) {
				Vertex v = vertices[i];
				Add(v.XY.X, v.XY.Y, v.Color, v.UV.X, v.UV.Y);
			}
		}

		/// <summary>
		/// Exposes the inherited Job so the constructors and callers can set its drawable and
		/// texture.
		/// </summary>
		public RenderJob RenderJob { get { return Job; } }

		public override void Render(float x, float y, Core.Camera camera) {
			base.Render(x, y, camera);
			SubmitJob(x, y, camera);
		}

		/// <summary>
		/// Each member equals its SFML value, so the cast in the constructor maps it directly.
		/// </summary>
		public enum Primitives {
			Points = PrimitiveType.Points,
			Lines = PrimitiveType.Lines,
			LineStrip = PrimitiveType.LinesStrip,
			Triangles = PrimitiveType.Triangles,
			TriangleStrip = PrimitiveType.TrianglesStrip,
			TriangleFan = PrimitiveType.TrianglesFan,
			Quads = PrimitiveType.Quads
		}

		public struct Vertex {
			public Point XY;
			public Point UV;
			public Color Color;

			/// <summary>
			/// Every constructor chains to the five-argument form: a missing color becomes white
			/// and a missing UV becomes 0,0.
			/// </summary>
			public Vertex(float x, float y) : this(x, y, Color.White) { }
			public Vertex(float x, float y, Color color) : this(x, y, 0, 0, color) { }
			public Vertex(float x, float y, float u, float v) : this(x, y, u, v, Color.White) { }
			public Vertex(float x, float y, float u, float v, Color color) {
				XY = new Point(x, y);
				UV = new Point(u, v);
				this.Color = color;
			}
		}
	}
}
