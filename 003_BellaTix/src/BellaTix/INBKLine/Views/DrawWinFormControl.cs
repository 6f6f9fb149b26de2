/*
 * Paints a PELVONORGrid without flicker. Each paint allocates an off-screen buffer the size of the
 * clip rectangle, lets the grid draw into the buffer's Graphics, then copies the finished image to
 * the screen in one step. The grid comes from the constructor or the public field.
 */
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

using System.Windows.Forms;

namespace BellaTix.INBKLine.Views
{
	//
	// WinForm控件，双缓冲绘制网格
	//
	public class DrawWinFormControl : Control
	{   
		public PELVONORGrid  pelvonorGrid = null;
	
        Brush m_cBrush;
        
		public DrawWinFormControl()
		{
            m_cBrush = new SolidBrush(Color.Red);
		}
		
        public DrawWinFormControl(PELVONORGrid grid)
        {
            pelvonorGrid = grid;
            m_cBrush = new SolidBrush(Color.Red);
        }
        
		protected override void OnPaint (PaintEventArgs e)
		{
			BufferedGraphicsContext currentContext;
			BufferedGraphics myBuffer;

			// Gets a reference to the current BufferedGraphicsContext
			currentContext = BufferedGraphicsManager.Current;
			// Creates a BufferedGraphics instance associated with PaintEventArgs.Graphics
			myBuffer = currentContext.Allocate(e.Graphics, e.ClipRectangle);

            Graphics g = myBuffer.Graphics;
			g.SmoothingMode =  SmoothingMode.HighQuality;;
			g.PixelOffsetMode = PixelOffsetMode.HighSpeed; 

            if (pelvonorGrid != null)
            {
                pelvonorGrid.Draw(g);
            }
            // Rendering has to follow the grid's drawing and come before disposal, or the screen
            // shows an unfinished or empty buffer.
            myBuffer.Render(e.Graphics);

			// Disposes the graphics and the buffer
			g.Dispose();
			myBuffer.Dispose();
		}


	}
}
