/*
 * Processes the raw stylus packets of one bound device, either as handwriting or, when CheckEraser
 * claims the pen-down, as erase input. Down registers a new DownID and this renderer as active,
 * then seeds the point list. Move runs each packet through a spot filter and a Bezier filter
 * before storing it and passing it to the base, and up rewrites the final packet as a stroke tail.
 * Each step hands its data to the UI thread with NotifyWhenProcessed, tagged with DownID so
 * packets of one stroke can be matched; State decides which branch move and up take.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Input.StylusPlugIns;
using TalmeRen.Utilities;
using TalmeRen.Ink.Stylus;
using TalmeRen.Utilities.ExEventArgs;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities.Bezier;
using TalmeRen.Ink.Helper;

namespace TalmeRen.Ink
{
	/// <summary>
	/// 手写笔
	/// </summary>
	public class HandWritingPenAndEraseRenderer : PenAndEraserRenderer
	{
		public SpotFilter mCoordFilter;

		private SimulatePressure mSimulatePressure;

		private StylusPointCollection LastPointCollection;

		public HandWritingPenAndEraseRenderer()
		{

		}

		/// <summary>
		/// 笔刷按下事件
		/// </summary>
		/// <param name="rawStylusInput"></param>
		protected override void OnStylusDown(RawStylusInput rawStylusInput)
		{
			try
			{
				// With no device bound yet, OnWritingStarted is raised with this stylus's id
				// before the DeviceID check below.
				if (DeviceID == null)
				{
					OnWritingStarted(this, new StylusHandleEventArgs(rawStylusInput.StylusDeviceId));
				}
				// All three callbacks hold the lock on the shared DictConfirm while they check the
				// device and change state or renderer registration.
				lock (PenRendererBase.DictConfirm)
				if (DeviceID.HasValue && rawStylusInput.StylusDeviceId == DeviceID.Value)
				{
					DownID = Guid.NewGuid();

					PenRendererBase.DictConfirm.Add(DownID, true);
					PenRendererBase.AddActivedRenderer(DeviceID.ToInt32(), this);

					StylusPointCollection stylusPoints = rawStylusInput.GetStylusPoints();

					LstStylusPoint = new StylusPointCollection(stylusPoints.Description);

					// When CheckEraser returns true, the method stops before State becomes Writing
					// and before any filters are created.
					if (stylusPoints.Count > 0 && CheckEraser(rawStylusInput, stylusPoints))
					{
						return;
					}

					State = RendererState.Writing;
					mSimulatePressure = new SimulatePressure();
					mCoordFilter = new SpotFilter();
					this.bezierFilter = new BezierFilter();

					// The first point is reshaped using the pen width and Bezier-filtered before
					// it starts LstStylusPoint; lastDrawTimestamps then guards later moves.
					var firstPoint = Helper.StrokeHelper.Instance.SetFirstPoint(rawStylusInput, DrawingAttributes.Width);
					rawStylusInput.SetStylusPoints(firstPoint);
					this.bezierFilter.FilterPoints(rawStylusInput, DrawingAttributes);
					LstStylusPoint.Add(rawStylusInput.GetStylusPoints());
					this.lastDrawTimestamps = rawStylusInput.Timestamp;
					OnBaseStylusDown(rawStylusInput);
					StylusHandleEventArgs handlePoint = new StylusHandleEventArgs
					{
						Renderer = this,
						DownID = this.DownID
					};
					rawStylusInput.NotifyWhenProcessed(handlePoint);
				}
			}
			catch (Exception ex)
			{
				ShowMessageBox.ShowError(ex.Message, ex);
			}
		}

		/// <summary>
		/// 笔刷移动事件
		/// </summary>
		/// <param name="rawStylusInput"></param>
		protected override void OnStylusMove(RawStylusInput rawStylusInput)
		{
			try
			{
				lock (PenRendererBase.DictConfirm)
				if (DeviceID.HasValue && rawStylusInput.StylusDeviceId == DeviceID.Value && LstStylusPoint != null && rawStylusInput.Timestamp > this.lastDrawTimestamps)
				{
					if (State == RendererState.Erasing)
					{
						StylusPointCollection stylusPoints = rawStylusInput.GetStylusPoints();
						Point erasePoint = new Point();
						int stylusPointCount = stylusPoints.Count;
						if (stylusPointCount > 0)
						{
							// The erase point is the packet's last point; an empty packet leaves
							// it at (0,0) with no points to erase along.
							erasePoint = new Point(stylusPoints[stylusPointCount - 1].X, stylusPoints[stylusPointCount - 1].Y);
						}
						StylusPointCollection currentPoints = stylusPoints.Clone();
						EraserHandleEventArgs eraserPoint = new EraserHandleEventArgs
						{
							Renderer = this,
							DownID = this.DownID,
							EraseingPoint = erasePoint,
							EraseingPoints = currentPoints
						};
						rawStylusInput.NotifyWhenProcessed(eraserPoint);
					}
					else if (State == RendererState.Writing)  //Writing
					{
						OnWriting(this, new StylusHandleEventArgs(rawStylusInput.StylusDeviceId));

						// GetValidPoint filters the packet against the last stored point; an empty
						// result drops the packet without changing any state.
						StylusPointCollection stylusPoints = Helper.StrokeHelper.Instance.GetValidPoint(rawStylusInput, LstStylusPoint.Last());

						if (stylusPoints.Count <= 0)
							return;

						StylusPointCollection currentPoints = stylusPoints.Clone();
						// Each point is replaced by its spot-filtered version: the original is
						// removed and the filtered copy appended, so after the loop the collection
						// holds the filtered points in input order.
						foreach (var point in stylusPoints)
						{
							float pressure = point.PressureFactor;
							StylusPoint tmpPoint = new StylusPoint(point.X, point.Y, pressure);
							StylusPoint newFirstPoint = mCoordFilter.AddPoint(rawStylusInput.StylusDeviceId, tmpPoint);
							StylusPoint currentPoint = currentPoints.FirstOrDefault(i => i.Equals(point));
							currentPoint.X = newFirstPoint.X;
							currentPoint.Y = newFirstPoint.Y;
							currentPoint.PressureFactor = newFirstPoint.PressureFactor;
							currentPoints.Remove(point);
							currentPoints.Add(currentPoint);
						}

						if (currentPoints.Count > 0)
						{
							rawStylusInput.SetStylusPoints(currentPoints);

							var isSave = this.bezierFilter.FilterPoints(rawStylusInput, this.DrawingAttributes);
							// When FilterPoints returns true, the packet is not stored, the
							// timestamp stays, and neither the base move nor a notification
							// happens.
							if (isSave)
								return;
							// LastPointCollection keeps the last accepted packet so that
							// OnStylusUp can replace it with the tail.
							this.LastPointCollection = rawStylusInput.GetStylusPoints().Clone();
							this.LstStylusPoint.Add(rawStylusInput.GetStylusPoints());
							this.lastDrawTimestamps = rawStylusInput.Timestamp;
							OnBaseStylusMove(rawStylusInput);

							StylusHandleEventArgs handlePoint = new StylusHandleEventArgs
							{
								Renderer = this,
								DownID = this.DownID
							};
							rawStylusInput.NotifyWhenProcessed(handlePoint);
						}
					}
				}
			}
			catch (Exception ex)
			{
				ShowMessageBox.ShowError(ex.Message, ex);
			}
		}

		/// <summary>
		/// 笔刷抬起事件
		/// </summary>
		/// <param name="rawStylusInput"></param>
		protected override void OnStylusUp(RawStylusInput rawStylusInput)
		{
            try
            {
                lock (PenRendererBase.DictConfirm)
                if (DeviceID.HasValue && rawStylusInput.StylusDeviceId == DeviceID.Value && LstStylusPoint != null)
                {
                    if (State == RendererState.Erasing)
                    {
                        EraserHandleEventArgs handlePoint = new EraserHandleEventArgs
                        {
                            DownID = this.DownID
                        };
                        rawStylusInput.NotifyWhenProcessed(handlePoint);
                        PenRendererBase.RemoveActivedRenderer(this);
                    }
                    else   //Writing
                    {
                        // The tail step has its own catch, so a failure there still lets the
                        // stroke finish, notify and unregister.
                        try
                        {
                            if (LstStylusPoint.Count > 5)
                            {
                                // newCount is the index of the last point before the final packet:
                                // 20 stored points with a 3-point last packet give 16, so points
                                // 17 to 19 are removed and the tail points appended.
                                int newCount = LstStylusPoint.Count - LastPointCollection.Count - 1;
                                if (newCount >= 0)
                                {
                                    StylusPointCollection pcs = Helper.StrokeHelper.Instance.GetStylusUpPoint(rawStylusInput.StylusDeviceId, this.LastPointCollection, this.LstStylusPoint[newCount]);
                                    for (int i = this.LstStylusPoint.Count - 1; i > newCount; i--)
                                    {
                                        this.LstStylusPoint.RemoveAt(i);
                                    }
                                    this.LstStylusPoint.Add(pcs.Clone());
                                }
                            }
                            else
                            {
                                Helper.StrokeHelper.Instance.GetStylusUpPoint(rawStylusInput.StylusDeviceId);
                            }
                        }
                        catch (Exception ex)
                        {
                            ShowMessageBox.ShowError("笔锋收尾异常##" + ex.Message, ex);
                        }
                        this.lastDrawTimestamps = 0;
                        OnBaseStylusUp(rawStylusInput);
						// Points and attributes are cloned before LstStylusPoint is cleared, so
						// the receiver gets this stroke's data and not the emptied collection.
						StylusHandleEventArgs handlePoint = new StylusHandleEventArgs
						{
							DownID = this.DownID,
							LstStylusPoint = this.LstStylusPoint.Clone(),
							DrawingAttributes = this.DrawingAttributes.Clone()
						};
						this.LstStylusPoint.Clear();
                        rawStylusInput.NotifyWhenProcessed(handlePoint);
                        PenRendererBase.RemoveActivedRenderer(this);
                    }
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
    }
}
