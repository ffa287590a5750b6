/*
 * Resizes the cell's flow list to fit its items whenever its items source changes, counting every
 * two items as one 130-unit row.
 */
using System.ComponentModel;
using JalreVo.ViewModels;
using Xamarin.Forms;
using DLToolkit.Forms.Controls;

namespace JalreVo.Views.AgreementDetails
{
	public partial class ParticipationRightsViewCell : ViewCell
	{
		public ParticipationRightsViewCell()
		{
			InitializeComponent();
		}

		public void Handle_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == FlowListView.FlowItemsSourceProperty.PropertyName)
			{
				// A null source leaves the previous height in place.
				if (list.FlowItemsSource == null)
				{
					return;
				}

				// An odd count rounds up: 5 items give 5 / 2 + 1 = 3 rows, so 390.
				if (list.FlowItemsSource.Count % 2 == 0)
				{
					list.HeightRequest = (list.FlowItemsSource.Count / 2) * 130;
				}
				else
				{
					list.HeightRequest = ((list.FlowItemsSource.Count / 2) + 1) * 130;
				}
			}
		}
	}
}
