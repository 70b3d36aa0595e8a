/*
 * Serves system-information requests on thread-pool threads: it picks an InfoBuilder for the
 * requested SystemInfoSection, gathers and formats its data, and keeps the text for GetInfoString.
 * ProgressStart, ProgressComplete and ProgressCancelled report the lifecycle, and builder progress
 * is forwarded through ProgressStatus. The worker thread writes _currentInfoBuilder,
 * _currentSection and _currentInfo, and callers read them. _threadsList, guarded by a lock, tracks
 * live workers so JoinWithCollectThreads can poll until they finish. Callers start with
 * CollectInfo, wait for ProgressComplete, then call GetInfoString with the same section.
 */
using System;
using Callalor.DDP.CoreServices.SystemInfoService;
using System.Threading;
using Callalor.DDP.CoreServices.SystemInfoManager;
using System.Collections.Generic;
using System.Windows.Forms;
namespace Callalor.DDP.CoreServices.SystemInfoManager
{
	/// <summary>
	/// SystemInfo所需的信息类接口.
	/// 异步线程处理。
	/// </summary>
public class SystemInfoManager : ISystemInfoService
{
	/// <summary>
	/// 生成获取系统信息的异步调用 .
	/// </summary>
	/// <param name="section"><see cref="SystemInfoSection"/></param>
	/// <returns>操作是否需要中断</returns>
   public delegate bool CollectInfoDelegate(SystemInfoSection section);

   /// <summary>
   /// Holds the most recent request's builder; JoinWithCollectThreads can cancel only this one.
   /// </summary>
   private InfoBuilder _currentInfoBuilder;                 //目前系统生成的系统信息生成者
   private SystemInfoSection _currentSection;               //目前生成好系统信息
   private string _currentInfo;                             //目前的系统信息数据
   /// <summary>
   /// Threads currently inside InnerCollectInfo; it is only touched under a lock on itself, and an
   /// empty list means no collection is running.
   /// </summary>
   private readonly List<Thread> _threadsList=new List<Thread>();  //正在执行的线程列表.
  
	/// <summary>
	/// 异步接收用户请求。
	/// </summary>
	/// <param name="section"><see cref="SystemInfoSection"/></param>
   public void CollectInfo(SystemInfoSection section)
	{
		// Returns at once. All work and every event run on a pool thread, so handlers that touch
		// Windows Forms controls have to marshal to the UI thread.
		ThreadPool.QueueUserWorkItem(InnerCollectInfo, section);
	}

	/// <summary>
	/// 当完成工作时发出一个事件。
	/// </summary>
	private void RaiseCompleted()
	{
		// Also raised for an unknown section and after a caught exception, so this event alone
		// does not mean the gathering succeeded.
		if (ProgressComplete != null)
		{
			ProgressComplete(this, new EventArgs());
		}
	}

	/// <summary>
	/// 当调取系统信息线程被终止时发送一个事件。
	/// </summary>
	private void RaiseCancelled()
	{
		if (ProgressCancelled != null)
		{
			ProgressCancelled(this, new EventArgs());
		}
	}

	/// <summary>
	/// 开启一个线程，异步生成系统信息。
	/// </summary>
	/// <param name="data"> SystemInfoSection </param>
  private void InnerCollectInfo(Object data)
  {
    try
    {
	  // 将创建InnerCollectInfo的线程加入到集合中
	  lock (_threadsList)
	  {
		// Registration happens inside the try, so the finally block removes the thread on every
		// exit path, including the early return.
		_threadsList.Add(Thread.CurrentThread);
	  }

      SystemInfoSection section = (SystemInfoSection)data;
      if (ProgressStart != null)
      {
		  ProgressStart(this, new EventArgs());
      }

      // Each known section maps to its own builder type. Any other value shows an error box and
      // raises Completed without changing the current state.
      switch (section)
      {
        // 当请求为Component时，采集相关信息。
        case SystemInfoSection.SystemInfoProduct:
          _currentInfoBuilder = new ComponentInfoBuilder();
          break;
        // 当请求为SystemInfo时，采集相关信息。
        case SystemInfoSection.SystemInfoSystem:
          _currentInfoBuilder = new SystemInfoBuilder();
          break;
        // 当请求为Files时，采集相关信息。
        case SystemInfoSection.SystemInfoFile:
          _currentInfoBuilder = new FileInfoBuilder();
          break;
        default:
          System.Windows.Forms.MessageBox.Show(
            SystemInfoResourceManager.LoadString("SystemInfoSectionError"),
            SystemInfoResourceManager.LoadString("SystemInfoErrorTitle"),
            System.Windows.Forms.MessageBoxButtons.OK,
            System.Windows.Forms.MessageBoxIcon.Asterisk);
          RaiseCompleted();
          return;
        
      }

	// 将所采集的信息记录下来。
      _currentSection = section; 

      // Cleared before gathering, so GetInfoString returns an empty string while a run is in
      // progress instead of the previous text.
      _currentInfo = string.Empty;
	  // 将事件绑定后采集信息
	  BindEvents(_currentInfoBuilder);
      // False means the builder was cancelled: Cancelled is raised and _currentInfo stays empty.
      bool result = _currentInfoBuilder.GatherInformation();

		// 当采集信息进行完成时，生成相关的信息字符串。
      if (result)
      {
        _currentInfo = _currentInfoBuilder.GetFormattedInfo();
        RaiseCompleted();
      }
      else
      {
        RaiseCancelled();
      }
    }
    catch (OutOfMemoryException)
    {
      // Out-of-memory errors are rethrown on the pool thread. Any other exception resets the
      // section to SystemInfoNone, drops the builder and raises Completed.
      throw; //内存严重不足时发送的异常，需要向上抛出
    }
    catch (Exception)
    {
      _currentSection = SystemInfoSection.SystemInfoNone;
      _currentInfoBuilder = null;
		//发送信息完成的事件。
      RaiseCompleted();
    }
    finally
    {
		// 将采集信息的线程从集合中移除
		lock(_threadsList)
		 {
			// Removing the thread here is what lets JoinWithCollectThreads see the list reach
			// zero.
			_threadsList.Remove(Thread.CurrentThread);
		}
    }
  }

  /// <summary>
  /// 判断是否是正确的信息类（修改成只返回目前生成的信息字符串）
  /// </summary>
  /// <param name="section"> <see cref="SystemInfoSection"/> </param>
  /// <returns> 信息字符串 </returns>
	string ISystemInfoService.GetInfoString(SystemInfoSection section)
  {
		// 判断是否是正确的信息类
    if (section != _currentSection)
    {
      // Text is returned only for the section recorded last; e.g. after a SystemInfoSystem run,
      // asking for SystemInfoFile yields an empty string.
      return string.Empty;
    }
    return _currentInfo;
  }

  /// <summary>
  ///等待用于收集系统信息的线程结束.
  /// </summary>
  /// <param name="waitTime">超时时间（毫秒）</param>
  /// <param name="cancel">是否取消正在进行的信息采集</param>
  /// <returns>所有采集线程是否都已结束</returns>
  public bool JoinWithCollectThreads(uint waitTime, bool cancel)
  {
    // Cancellation reaches only the current builder, and waiting follows whether or not cancel was
    // set.
    if (_currentInfoBuilder != null)
    {
      if (cancel)
      {
        _currentInfoBuilder.CancelProgress();    //取消信息采集
      }
    }
    if (waitTime <= 0)
    {
      // A wait time of 0 returns false without checking the thread list.
      return false;
    }

    // Polls every 100 ms and gives up once the elapsed time exceeds waitTime. E.g. with 250 ms it
    // checks at about 0, 100 and 200 ms, then returns false at about 300.
    DateTime start = DateTime.Now;
    while (true)
    {
      lock (_threadsList)    //判断是否还有任务正在执行
      {
        if (_threadsList.Count == 0)
        {
          return true;
        }
      }
      Thread.Sleep(100);   //sleep 100 ms
	  //计算已等待的时间。
      TimeSpan interval = DateTime.Now - start;
      if (interval.TotalMilliseconds > waitTime)
      {
        return false;         //执行超时，返回false.
      }
      // Pumps Windows messages so a waiting UI thread stays responsive while it polls.
      Application.DoEvents();
    }
  }
	/// <summary>
	/// 绑定生成系统信息的事件。
	/// </summary>
	/// <param name="infoBuilder"><see cref="InfoBuilder"/></param>
  private void BindEvents(InfoBuilder infoBuilder)
  {
    if (infoBuilder == null)
    {
      throw new ArgumentNullException("infoBuilder");
    }
    infoBuilder.ProgressStatus += new ProgressStatusEventHandler(InfoBuilder_OnProgressStatus);
  }

  
  #region 公开出来的所有事件

  /// <summary>
  /// 当用户取消了系统信息采集时引发一个事件。
  /// </summary>	
	public event EventHandler ProgressCancelled;
  /// <summary>
  /// 当系统信息采集开始时引发一个事件。
  /// </summary>	
	public event EventHandler ProgressStart;

  /// <summary>
  /// 当系统信息采集完成时引发一个事件。
  /// </summary>	
	public event EventHandler ProgressComplete;


  /// <summary>
  /// 向上层（InformationDetailForm类）转发infoBuilder的ProgressStatus事件.
  /// </summary>
  /// <remarks>目前的infoBuilder有ComponentInfoBuilder、SystemInfoBuilder和FileInfoBuilder</remarks>
	public event ProgressStatusEventHandler ProgressStatus;

	/// <summary>
	/// 转发系统信息生成事件。
	/// </summary>
	/// <param name="sender">源</param>
	/// <param name="e">事件数据</param>
  private void InfoBuilder_OnProgressStatus(object sender, ProgressEventArgs e)
  {
    if (ProgressStatus != null) //如果有监听则转发
    {
      // The new args combine the builder's progress with the current section. A Cancel flag is
      // copied onto e, which the builder receives; otherwise the args go to subscribers.
      ProgressEventArgs eventArgs = new ProgressEventArgs(_currentInfoBuilder.GetProgress(), _currentSection);   
	  // 当收到传输采集信息的事件时
      if (eventArgs.Cancel)
      { // 终止信息采集线程
        e.Cancel = eventArgs.Cancel;
      }
      else
      {
        ProgressStatus(this, eventArgs);
      }
    }
  }
  #endregion
}
}
