/*
 * Builds a grid of rectangular tiles that covers a texture, two triangles per tile, in a wrapped
 * VertexArray, and draws it through the shared render job. The constructor works out the grid size
 * from the texture and resolution, links the vertex array's job, sets the texture and then fills
 * the geometry. Angle, scale and origin forward straight to that job.
 */
namespace Indigo.Graphics {
	using System;
	using Indigo.Core;
	using Indigo.Graphics;
	using Indigo.Content;
	using Indigo.Inputs;

	public class TessellatedSprite : Graphic {
		VertexArray vertexArray;
		int TotalX;
		int TotalY;

		float Width;
		float Height;

		public float Angle { get { return Job.Angle; } set { Job.Angle = value; } }
		public float Scale { get { return Job.Scale; } set { Job.Scale = value; } }
		public float ScaleX { get { return Job.ScaleX; } set { Job.ScaleX = value; } }
		public float ScaleY { get { return Job.ScaleY; } set { Job.ScaleY = value; } }
		public float OriginX { get { return Job.OriginX; } set { Job.OriginX = value; } }
		public float OriginY { get { return Job.OriginY; } set { Job.OriginY = value; } }

		public TessellatedSprite(Texture texture, int resX = 10, int resY = 10) {
			Width = texture.Width;
			Height = texture.Height;

			// One column per started resX pixels: a 256-wide texture at the default 10 gives 26
			// columns about 9.85 pixels wide.
			TotalX = (int)Math.Ceiling(Width / resX);
			TotalY = (int)Math.Ceiling(Height / resY);

			vertexArray = new VertexArray(texture, VertexArray.Primitives.Triangles, TotalX * TotalY * 3);

			LinkRenderJob(vertexArray);

			Job.Texture = texture;

			UpdateGeometry();

		}

		void UpdateGeometry() {
			float x = 1.0f / TotalX;
			float y = 1.0f / TotalY;
			float tileWidth = x * Width;
			float tileHeight = y * Height;

			// Clearing first means a later call replaces the mesh instead of appending a second
			// copy after it.
			vertexArray.Clear();

			for (int i = 0; i < TotalX; i++) {
				for (int j = 0; j < TotalY; j++) {

					float xx = i * tileWidth;
					float yy = j * tileHeight;

					// Each tile adds six vertices as two triangles, top-left, top-right,
					// bottom-left and then top-right, bottom-right, bottom-left, which share the
					// diagonal from top-right to bottom-left.
					Vertex(xx, yy);
					Vertex(xx + tileWidth, yy);
					Vertex(xx, yy + tileHeight);
					Vertex(xx + tileWidth, yy);
					Vertex(xx + tileWidth, yy + tileHeight);
					Vertex(xx, yy + tileHeight);
				}
			}
		}

		public override void Render(float x, float y, Camera camera) {
			base.Render(x, y, camera);
			SubmitJob(x, y, camera);
		}

		void Vertex(float x, float y) {
			// The position is reused as the texture coordinate, since SFML texture coordinates are
			// in pixels, so the untransformed mesh maps the texture one-to-one.
			vertexArray.Add(x, y, x, y);
		}
	}
}
