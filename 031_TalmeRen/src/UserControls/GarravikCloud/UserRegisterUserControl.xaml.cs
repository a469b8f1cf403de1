/*
 * Code-behind for the registration form bound to RegisterLoginViewModel. On Loaded it subscribes
 * to ClearDataCallback, which empties the password boxes. It also fetches all school phases on a
 * background task and assigns them on the UI thread. Typing a school code starts a background
 * lookup. A non-empty reply is parsed as JSON on the UI thread and fills the school list,
 * province, city, area, phase and register school name. An empty reply resets those fields.
 * Password changes and region clicks go to the view model's commands, and the clear button resets
 * the region selection.
 */
using TalmeRen.Cloud;
using TalmeRen.Entity.RegionInfo;
using TalmeRen.ViewModels.Cloud;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TalmeRen.UserControls.GarravikCloud
{
    /// <summary>
    /// UserRegisterUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class UserRegisterUserControl : UserControl
    {
        public UserRegisterUserControl()
        {
            InitializeComponent();

            // Subscribes to Loaded because the view model is only available once DataContext is
            // set.
            InitEvent();
        }
        

        /// <summary>
        /// Runs on every Loaded. The handler is re-subscribed only once, but each Loaded starts
        /// another phase query.
        /// </summary>
        private void UserRegisterUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is RegisterLoginViewModel)
            {
                RegisterLoginViewModel _registerLoginViewModel = (RegisterLoginViewModel)this.DataContext;
                _registerLoginViewModel.ClearDataCallback -= RegisterLoginViewModel_ClearDataCallback;
                _registerLoginViewModel.ClearDataCallback += RegisterLoginViewModel_ClearDataCallback;

                // The cloud query runs off the UI thread. The assignment goes through
                // Dispatcher.Invoke so the bound list changes on the thread that owns the
                // controls. If the query throws, the exception stays inside the task and
                // LstQueryAllPhase keeps its old value.
                Task _task_1 = new Task(() =>
                {
                    List<SWQueryPhase> temp = CloudCenter.Instance.GetQueryAllPhase();

                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        _registerLoginViewModel.LstQueryAllPhase = temp;
                    }));
                });
                _task_1.Start();
            }
        }

        private void InitEvent()
        {
            this.Loaded += UserRegisterUserControl_Loaded;
        }

        /// <summary>
        /// Called by the view model's clear request. Password boxes cannot be bound, so they are
        /// emptied here.
        /// </summary>
        private void RegisterLoginViewModel_ClearDataCallback(object sender, System.EventArgs e)
        {
            this.pbPassword.Password = string.Empty;
            this.pbConfirmPassword.Password = string.Empty;
        }

        /// <summary>
        /// 密码框内容交给PasswordChangedCommand，它按密码框名称取值
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            (this.DataContext as RegisterLoginViewModel)?.PasswordChangedCommand.Execute(sender);
        }

        /// <summary>
        /// 地区列表项点击交给RegionSelectionCommand，它按ListBoxItem的Content取省、市、区
        /// </summary>
        private void RegionItem_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            (this.DataContext as RegisterLoginViewModel)?.RegionSelectionCommand.Execute(sender);
        }

        private void BtnClearAreaText_Click(object sender, RoutedEventArgs e)
        {
            // A direct cast, so a DataContext of another type throws InvalidCastException. Only a
            // null DataContext reaches the early return.
            RegisterLoginViewModel _ViewModel = (RegisterLoginViewModel)this.DataContext;

            if (_ViewModel == null)
            {
                return;
            }

            // Clears the chosen province, city and area, and also the city, area and school lists
            // that depend on them.
            _ViewModel.CurrentSelectionProvince = null;
            _ViewModel.CurrentSelectionionCity = null;
            _ViewModel.CurrentSelectionArea = null;
            _ViewModel.LstSelectionSwCity = null;
            _ViewModel.LstSelectionSwArea = null;
            _ViewModel.LstSelectionSchool = null;
        }

        /// <summary>
        /// Every text change starts its own lookup task and nothing cancels earlier ones. Results
        /// are applied in the order the replies arrive.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            RegisterLoginViewModel _ViewModel = this.DataContext as RegisterLoginViewModel;

            if (_ViewModel != null)
            {
                TextBox _textBox = sender as TextBox;

                if (_textBox != null)
                {
                    // 查找学校
                    string schoolCode = _textBox.Text.Trim();

                    Task _task = new Task(() =>
                    {
                        string schoolInfo = CloudCenter.Instance.IntfaceGetSchoolInfoBySchoolCode(schoolCode);

                        // Stripping quotes makes a reply that is only an empty JSON string, "" ,
                        // count as empty and go to the reset branch.
                        if (!string.IsNullOrWhiteSpace(schoolInfo.Trim('"')))
                        {
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                try
                                {
                                    // The reply must be a JSON object holding every key read
                                    // below. A missing key makes jobj[...] null so ToString
                                    // throws, and the fields already assigned keep their new
                                    // values.
                                    Newtonsoft.Json.Linq.JObject jobj = Newtonsoft.Json.Linq.JObject.Parse(schoolInfo);

                                    _ViewModel.LstSelectionSchool = new List<SWSchoolByArea>();
                                    _ViewModel.LstSelectionSchool.Add(new SWSchoolByArea
                                    {
                                        EnumState = string.Equals("1", jobj["state"].ToString(), StringComparison.CurrentCultureIgnoreCase) ? EnumSchoolState.Opened : EnumSchoolState.Closed,
                                        StrSchoolId = jobj["id"].ToString(),
                                        StrSchoolName = jobj["schoolName"].ToString()
                                    });

                                    _ViewModel.CurrentSelectionProvince = new SWRegionProvince
                                    {
                                        StrRegionName = jobj["regionName"].ToString(),
                                        StrRegionId = jobj["regionId"].ToString(),
                                        StrProvinceId = jobj["provinceId"].ToString(),
                                        StrProvinceName = jobj["provinceName"].ToString(),
                                    };

                                    _ViewModel.CurrentSelectionionCity = new SWCity
                                    {
                                        StrCityId = jobj["cityId"].ToString(),
                                        StrCityName = jobj["cityName"].ToString()
                                    };

                                    _ViewModel.CurrentSelectionArea = new SWArea
                                    {
                                        StrAreaId = jobj["areaId"].ToString(),
                                        StrAreaName = jobj["areaName"].ToString()
                                    };

                                    _ViewModel.SelectQueryPhase = new SWQueryPhase
                                    {
                                        StrPhaseName = jobj["phaseName"].ToString(),
                                        StrId = jobj["phaseId"].ToString()
                                    };
                                    // The lookup yields exactly one school, so index 0 selects it,
                                    // and its name becomes the registration school.
                                    _ViewModel.registerModel.IntSchoolSelectedIndex = 0;
                                    _ViewModel.registerModel.StrRegisterSchool = jobj["schoolName"].ToString();
                                }
                                catch (Exception)
                                {
                                    throw;
                                }
                            }));
                        }
                        else
                        {
                            // The reset runs directly in the task rather than through the
                            // dispatcher. The index of -1 matches the empty list, unlike the 0 set
                            // for a found school.
                            _ViewModel.registerModel.StrRegisterSchool = string.Empty;
                            _ViewModel.CurrentSelectionProvince = null;
                            _ViewModel.CurrentSelectionionCity = null;
                            _ViewModel.CurrentSelectionArea = null;

                            _ViewModel.SelectQueryPhase = null;

                            _ViewModel.LstSelectionSchool = null;
                            _ViewModel.registerModel.IntSchoolSelectedIndex = -1;
                        }
                    });

                    // Start queues the lookup on the default task scheduler. The handler returns
                    // before the reply arrives.
                    _task.Start();
                }
            }
        }
    }
}
