using Xamarin.Forms;

namespace ElriVia.Controls
{
    /// <summary>
    /// A Label that stores an HTML string in Html. This class itself does no rendering.
    /// </summary>
    public class HtmlLabelText : Xamarin.Forms.Label
    {
        // các thuộc tính trong around HTML
        public static readonly BindableProperty HtmlProperty =
            BindableProperty.Create(
                propertyName: "Html",        // TÊN thuộc tính     
                returnType: typeof(string),  // kiểu trả về thuộc tính
                declaringType: typeof(HtmlLabelText),// lớp public
                defaultValue: null,  // giá trị mặc định trả về
                defaultBindingMode: BindingMode.OneWay); // hướng truyền dữ liệu là 1 chiều

        /// <summary>
        /// Backed by HtmlProperty so it can be bound one way from a source. Defaults to null.
        /// </summary>
        public string Html
        {
            get
            {
                return (string)GetValue(HtmlProperty); 
            }
            set
            {
                SetValue(HtmlProperty, value); 
            }
        }


    }
}
